// Stand-in of the Unity engine: player preferences, only what the game's code uses. They are kept in
// memory and cleared by Engine.Reset.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> s_Values = new Dictionary<string, object>();

        public static bool HasKey(string key) { return s_Values.ContainsKey(key); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            object value;
            return s_Values.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
        }

        public static void SetInt(string key, int value) { s_Values[key] = value; }

        public static void DeleteAll() { s_Values.Clear(); }
    }
}
