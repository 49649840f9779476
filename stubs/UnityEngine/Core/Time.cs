// Stand-in for UnityEngine.Time (Unity engine, not served by any registry): virtual time; each frame of the
// stand-in player loop advances it by a fixed step, so runs repeat exactly.
namespace UnityEngine
{
    public class Time
    {
        internal const double FrameStep = 1.0 / 60.0;

        internal static double s_Time;
        internal static double s_Unscaled;
        internal static double s_FixedTime;
        internal static double s_LevelLoadTime;
        internal static int s_FrameCount;
        internal static float s_TimeScale = 1f;
        internal static float s_DeltaTime = (float)FrameStep;
        internal static float s_FixedDeltaTime = 0.02f;
        internal static bool s_InFixedUpdate;

        public static float time { get { return (float)(s_InFixedUpdate ? s_FixedTime : s_Time); } }

        public static float deltaTime { get { return s_InFixedUpdate ? s_FixedDeltaTime : s_DeltaTime; } }

        public static float unscaledTime { get { return (float)s_Unscaled; } }

        public static float unscaledDeltaTime { get { return (float)FrameStep; } }

        /// <summary>
        /// This is the virtual unscaled time that BeginFrame advances, not wall-clock time as in
        /// Unity, so it does not move within a frame.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)s_Unscaled; } }

        public static float fixedTime { get { return (float)s_FixedTime; } }

        public static float fixedDeltaTime
        {
            get { return s_FixedDeltaTime; }
            set { s_FixedDeltaTime = value > 0.0001f ? value : 0.0001f; }
        }

        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = value < 0f ? 0f : value; }
        }

        public static int frameCount { get { return s_FrameCount; } }

        public static float timeSinceLevelLoad { get { return (float)(s_Time - s_LevelLoadTime); } }

        // One frame: scaled time moves by the step times timeScale, unscaled time by the step.
        internal static void BeginFrame()
        {
            s_FrameCount++;
            s_Unscaled += FrameStep;
            s_DeltaTime = (float)(FrameStep * s_TimeScale);
            s_Time += FrameStep * s_TimeScale;
        }

        internal static void Reset()
        {
            s_Time = 0;
            s_Unscaled = 0;
            s_FixedTime = 0;
            s_LevelLoadTime = 0;
            s_FrameCount = 0;
            s_TimeScale = 1f;
            s_DeltaTime = (float)FrameStep;
            s_FixedDeltaTime = 0.02f;
            s_InFixedUpdate = false;
        }
    }
}
