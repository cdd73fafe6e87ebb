// Stand-in of the Unity engine: time advances only by what the host passes to Engine.Step.
namespace UnityEngine
{
    public static class Time
    {
        static float s_FrameTime, s_FrameDelta, s_FixedTime;
        static bool s_InFixedStep;

        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// In this stub it is the stepped unscaled time and stands still within a frame, unlike
        /// Unity, which reads the real clock.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float time { get { return s_InFixedStep ? s_FixedTime : s_FrameTime; } }
        public static float deltaTime { get { return s_InFixedStep ? fixedDeltaTime : s_FrameDelta; } }
        /// <summary>
        /// Here it is the last scaled frame delta without smoothing, unlike Unity, which smooths it
        /// over frames.
        /// </summary>
        public static float smoothDeltaTime { get { return s_FrameDelta; } }

        internal static void BeginFrame(float delta)
        {
            frameCount++;
            unscaledDeltaTime = delta;
            unscaledTime += delta;
            s_FrameDelta = delta * timeScale;
            s_FrameTime += s_FrameDelta;
        }

        internal static void BeginFixedStep()
        {
            s_InFixedStep = true;
            s_FixedTime += fixedDeltaTime;
        }

        internal static void EndFixedStep()
        {
            s_InFixedStep = false;
        }

        internal static void ResetClock()
        {
            s_FrameTime = s_FrameDelta = s_FixedTime = 0f;
            s_InFixedStep = false;
            unscaledTime = unscaledDeltaTime = 0f;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }
}
