// Stand-in of the Unity engine: Resources serves what is registered under a path. The game's own
// prefabs register at engine start ([RuntimeInitializeOnLoadMethod]); a host or test registers data.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();
        static readonly HashSet<string> s_BuiltIn = new HashSet<string>();
        internal static bool s_BuiltInPhase;

        /// <summary>Registers an asset under its path (as under a Resources folder, without extension).</summary>
        public static void Register(string path, Object asset)
        {
            s_Assets[path] = asset;
            if (s_BuiltInPhase) s_BuiltIn.Add(path);
        }

        /// <summary>Registers a prefab built by the given method, as an asset outside the scene.</summary>
        public static GameObject RegisterPrefab(string path, Func<GameObject> build)
        {
            var prefab = Engine.CreateAsset(build);
            Register(path, prefab);
            return prefab;
        }

        internal static void ClearRegisteredContent()
        {
            foreach (var path in s_Assets.Keys.Where(p => !s_BuiltIn.Contains(p)).ToList()) s_Assets.Remove(path);
        }

        public static Object Load(string path)
        {
            Object asset;
            return s_Assets.TryGetValue(path, out asset) && asset ? asset : null;
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path) as T;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var prefix = path.TrimEnd('/') + "/";
            return s_Assets.Where(p => (p.Key == path || p.Key.StartsWith(prefix) || path == "") && p.Value)
                .OrderBy(p => p.Key, StringComparer.Ordinal).Select(p => p.Value).OfType<T>().ToArray();
        }

        public static void UnloadAsset(Object assetToUnload)
        {
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation { isDone = true, progress = 1f };
        }
    }
}
