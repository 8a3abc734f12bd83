// Stand-in for UnityEngine.Time (Unity engine): a clock that advances a fixed 1/60 s a frame.
using System;

namespace UnityEngine
{
    public static class Time
    {
        internal const float FrameSeconds = 1f / 60f;

        internal static double timeValue;
        internal static double unscaled;
        internal static double realtime;
        internal static double fixedTimeValue;
        internal static double levelLoadTime;
        internal static bool inFixedStep;
        private static int frames;
        private static float scale = 1f;

        internal static void BeginFrame()
        {
            frames++;
            timeValue += (double)FrameSeconds * scale;
            unscaled += FrameSeconds;
            realtime += FrameSeconds;
        }

        internal static void ResetClock()
        {
            timeValue = 0;
            unscaled = 0;
            realtime = 0;
            fixedTimeValue = 0;
            levelLoadTime = 0;
            frames = 0;
            scale = 1f;
            fixedDeltaTime = 0.02f;
            inFixedStep = false;
        }

        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : FrameSeconds * scale; } }

        public static float unscaledDeltaTime { get { return FrameSeconds; } }

        public static float timeScale
        {
            get { return scale; }
            set
            {
                if (value < 0f) throw new ArgumentException("Time.timeScale can't be negative");
                scale = value;
            }
        }

        public static float time { get { return (float)(inFixedStep ? fixedTimeValue : timeValue); } }

        public static float unscaledTime { get { return (float)unscaled; } }

        /// <summary>
        /// Advances only once per frame, while Unity reads the real clock, so its value changes
        /// within a frame too.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)realtime; } }

        public static int frameCount { get { return frames; } }

        /// <summary>
        /// Internal here, while Unity exposes fixedDeltaTime publicly with a setter.
        /// </summary>
        internal static float fixedDeltaTime { get; set; } = 0.02f;
    }
}
