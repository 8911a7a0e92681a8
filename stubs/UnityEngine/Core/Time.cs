// Working replacement for Unity's Time on simulated time: advanced by the engine loop, scaled by timeScale.
namespace UnityEngine
{
    public static class Time
    {
        internal static float scaledTime;
        internal static float scaledDeltaTime;
        internal static float fixedTimeValue;
        internal static double unscaledTimeValue;
        internal static float unscaledDeltaTimeValue;
        internal static float levelLoadTime;
        internal static bool inFixedStep;
        internal static int frame;

        public static float timeScale { get; set; } = 1f;

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float deltaTime
        {
            get
            {
                return inFixedStep ? fixedDeltaTime : scaledDeltaTime;
            }
        }

        public static float unscaledDeltaTime
        {
            get
            {
                return unscaledDeltaTimeValue;
            }
        }

        public static float fixedUnscaledDeltaTime
        {
            get
            {
                return timeScale == 0f ? fixedDeltaTime : fixedDeltaTime / timeScale;
            }
        }

        public static float time
        {
            get
            {
                return inFixedStep ? fixedTimeValue : scaledTime;
            }
        }

        public static float fixedTime
        {
            get
            {
                return fixedTimeValue;
            }
        }

        public static float unscaledTime
        {
            get
            {
                return (float)unscaledTimeValue;
            }
        }

        public static float realtimeSinceStartup
        {
            get
            {
                // This is the same simulated clock as unscaledTime and stays fixed within a frame,
                // where Unity reads the real clock, which moves on between calls.
                return (float)unscaledTimeValue;
            }
        }

        public static double realtimeSinceStartupAsDouble
        {
            get
            {
                return unscaledTimeValue;
            }
        }

        public static float timeSinceLevelLoad
        {
            get
            {
                return time - levelLoadTime;
            }
        }

        public static int frameCount
        {
            get
            {
                return frame;
            }
        }

        internal static void Reset()
        {
            scaledTime = 0f;
            scaledDeltaTime = 0f;
            fixedTimeValue = 0f;
            unscaledTimeValue = 0d;
            unscaledDeltaTimeValue = 0f;
            levelLoadTime = 0f;
            inFixedStep = false;
            frame = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }
}
