// Engine stand-in: UnityEngine.Time, advancing a fixed step a frame.
using System.Diagnostics;

namespace UnityEngine
{
    public static class Time
    {
        internal const float Step = 1f / 30f;
        private static readonly Stopwatch s_Clock = Stopwatch.StartNew();
        private static float s_Time;
        private static float s_UnscaledTime;
        private static float s_TimeScale = 1f;
        private static int s_FrameCount;

        internal static void Reset()
        {
            s_Time = 0f;
            s_UnscaledTime = 0f;
            s_TimeScale = 1f;
            s_FrameCount = 0;
        }

        internal static void Advance()
        {
            s_FrameCount++;
            s_UnscaledTime += Step;
            s_Time += Step * s_TimeScale;
        }

        public static float time
        {
            get { return s_Time; }
        }

        public static float unscaledTime
        {
            get { return s_UnscaledTime; }
        }

        public static float deltaTime
        {
            get { return Step * s_TimeScale; }
        }

        public static float unscaledDeltaTime
        {
            get { return Step; }
        }

        public static float smoothDeltaTime
        {
            get { return deltaTime; }
        }

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float fixedTime
        {
            get { return s_Time; }
        }

        public static float maximumDeltaTime { get; set; } = 0.3333333f;

        public static float timeSinceLevelLoad
        {
            get { return s_Time - SceneManagement.SceneManager.s_LoadTime; }
        }

        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = value; }
        }

        public static int frameCount
        {
            get { return s_FrameCount; }
        }

        public static float realtimeSinceStartup
        {
            get { return (float)s_Clock.Elapsed.TotalSeconds; }
        }

        public static int captureFramerate { get; set; }
    }
}
