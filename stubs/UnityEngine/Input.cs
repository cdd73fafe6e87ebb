// Stand-in of the Unity engine: Input, whose state the host sets between frames. A press or release
// set by the host shows as GetKeyDown/GetKeyUp (GetMouseButtonDown/Up) in the next frame only.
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
        public static bool GetKeyUp(KeyCode key) { var s = State(key); return !s.Key && s.Value == Time.frameCount; }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

        /// <summary>Host side: presses or releases a key from the next frame on.</summary>
        public static void SetKey(KeyCode key, bool pressed)
        {
            if (GetKey(key) != pressed) s_Keys[key] = new KeyValuePair<bool, int>(pressed, Time.frameCount + 1);
        }

        /// <summary>Host side: presses or releases a mouse button (0 left, 1 right, 2 middle).</summary>
        public static void SetMouseButton(int button, bool pressed) { SetKey(KeyCode.Mouse0 + button, pressed); }

        /// <summary>Host side: the mouse position in pixels.</summary>
        public static void SetMousePosition(Vector3 position) { mousePosition = position; }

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
                .Select(t => { t.phase = TouchPhase.Stationary; t.deltaPosition = Vector2.zero; return t; }).ToArray();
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
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum TouchPhase
    {
        Began, Moved, Stationary, Ended, Canceled
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt, Menu = 319,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
    }
}
