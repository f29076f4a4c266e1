// Stand-in for Unity's Time (UnityEngine.CoreModule): fixed 1/60 s frames driven by EngineLoop, no wall clock.
namespace UnityEngine
{
    public static class Time
    {
        internal const float FrameDuration = 1f / 60f;

        static double s_Time, s_UnscaledTime, s_FixedTime;
        static float s_DeltaTime, s_UnscaledDeltaTime;
        static float s_TimeScale = 1f;
        static float s_FixedDeltaTime = 0.02f;
        internal static bool inFixedStep;

        public static float deltaTime => inFixedStep ? s_FixedDeltaTime : s_DeltaTime;
        public static float unscaledDeltaTime => s_UnscaledDeltaTime;
        public static float fixedDeltaTime { get { return s_FixedDeltaTime; } set { s_FixedDeltaTime = value > 0f ? value : 0.0001f; } }
        public static float time => (float)(inFixedStep ? s_FixedTime : s_Time);
        public static float unscaledTime => (float)s_UnscaledTime;
        public static float realtimeSinceStartup => (float)s_UnscaledTime;
        public static float timeScale { get { return s_TimeScale; } set { s_TimeScale = value < 0f ? 0f : value; } }
        public static int frameCount { get; internal set; }

        internal static double exactTime => s_Time;

        internal static void ResetState()
        {
            s_Time = s_UnscaledTime = s_FixedTime = 0;
            s_DeltaTime = s_UnscaledDeltaTime = 0f;
            s_TimeScale = 1f;
            s_FixedDeltaTime = 0.02f;
            inFixedStep = false;
            frameCount = 0;
        }

        internal static void BeginFrame()
        {
            s_UnscaledDeltaTime = FrameDuration;
            // Every frame advances by exactly 1/60 s times timeScale, whatever the real frame time
            // was. Unity measures the elapsed time between frames instead.
            s_DeltaTime = FrameDuration * s_TimeScale;
            s_UnscaledTime += s_UnscaledDeltaTime;
            s_Time += s_DeltaTime;
        }

        // Advances fixed time by one step if it is behind the frame's time; true while a step is due.
        internal static bool BeginFixedStep()
        {
            if (s_FixedTime + s_FixedDeltaTime > s_Time + 1e-6) return false;
            s_FixedTime += s_FixedDeltaTime;
            inFixedStep = true;
            return true;
        }
        internal static void EndFixedStep() { inFixedStep = false; }
    }
}
