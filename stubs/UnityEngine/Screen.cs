// Stand-in of the Unity engine: Screen, whose size and dpi the host sets (by default a portrait
// phone of 720 x 1280 pixels at 160 dpi).
namespace UnityEngine
{
    public static class Screen
    {
        static Screen() { Reset(); }

        public static int width { get; set; }
        public static int height { get; set; }
        public static float dpi { get; set; }
        public static bool fullScreen { get; set; }
        public static ScreenOrientation orientation { get; set; }
        public static int sleepTimeout { get; set; }

        /// <summary>
        /// preferredRefreshRate is ignored here; in Unity it chooses the refresh rate in
        /// full-screen mode.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }

        internal static void Reset()
        {
            width = 720;
            height = 1280;
            dpi = 160f;
            fullScreen = true;
            orientation = ScreenOrientation.Portrait;
            sleepTimeout = SleepTimeout.SystemSetting;
        }
    }

    public struct Resolution
    {
        public int width { get; }
        public int height { get; }
        public int refreshRate { get; }
    }

    public enum ScreenOrientation
    {
        Portrait = 1, LandscapeLeft = 3
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }
}
