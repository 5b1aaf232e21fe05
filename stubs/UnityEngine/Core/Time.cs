// Engine stand-in: UnityEngine.Time, advancing a fixed step a frame.
using System.Diagnostics;

namespace UnityEngine
{
    public static class Time
    {
        internal const float Step = 1f / 30f;
        private static readonly Stopwatch s_Clock = Stopwatch.StartNew();
        private static float s_Time;
        private static float s_TimeScale = 1f;
        private static int s_FrameCount;

        internal static void Reset()
        {
            s_Time = 0f;
            s_TimeScale = 1f;
            s_FrameCount = 0;
        }

        internal static void Advance()
        {
            s_FrameCount++;
            s_Time += Step * s_TimeScale;
        }

        public static float time
        {
            get { return s_Time; }
        }

        public static float deltaTime
        {
            get { return Step * s_TimeScale; }
        }

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float fixedTime
        {
            // Equal to time here; Unity advances fixedTime in fixedDeltaTime steps.
            get { return s_Time; }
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
    }
}
