// Stand-in of the Unity engine: Input, whose state the host sets between frames. A press or release
// set by the host shows as GetKeyDown (GetMouseButtonDown) in the next frame only.
// Touches set by the host show as given in the next frame; after it, Began and Moved touches become
// Stationary and Ended or Canceled ones are gone, until the host sets touches again.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Input
    {
        // Per key: pressed, and the frame in which that state began.
        static readonly Dictionary<KeyCode, KeyValuePair<bool, int>> s_Keys = new Dictionary<KeyCode, KeyValuePair<bool, int>>();
        static Touch[] s_Touches = new Touch[0];
        static int s_TouchFrame;

        public static Vector3 mousePosition { get; private set; }

        public static Touch[] touches { get { Age(); return (Touch[])s_Touches.Clone(); } }
        public static int touchCount { get { Age(); return s_Touches.Length; } }
        public static Touch GetTouch(int index) { Age(); return s_Touches[index]; }

        public static bool GetKey(KeyCode key) { return State(key).Key; }
        public static bool GetKeyDown(KeyCode key) { var s = State(key); return s.Key && s.Value == Time.frameCount; }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }

        /// <summary>Host side: presses or releases a key from the next frame on.</summary>
        public static void SetKey(KeyCode key, bool pressed)
        {
            if (GetKey(key) != pressed) s_Keys[key] = new KeyValuePair<bool, int>(pressed, Time.frameCount + 1);
        }

        /// <summary>Host side: the touches of the next frame, with their phases.</summary>
        public static void SetTouches(params Touch[] touches)
        {
            s_Touches = (Touch[])touches.Clone();
            s_TouchFrame = Time.frameCount + 1;
        }

        static KeyValuePair<bool, int> State(KeyCode key)
        {
            KeyValuePair<bool, int> state;
            return s_Keys.TryGetValue(key, out state) ? state : new KeyValuePair<bool, int>(false, -1);
        }

        static void Age()
        {
            if (Time.frameCount <= s_TouchFrame) return;
            s_Touches = s_Touches.Where(t => t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled)
                .Select(t => { t.phase = TouchPhase.Stationary; return t; }).ToArray();
        }

        internal static void Reset()
        {
            s_Keys.Clear();
            s_Touches = new Touch[0];
            mousePosition = Vector3.zero;
        }
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum TouchPhase
    {
        Began, Moved, Stationary, Ended, Canceled
    }

    public enum KeyCode
    {
        A = 97, B, Mouse0 = 323
    }
}
