// Stand-in for UnityEngine.Time (Unity's engine is absent): time advances by a fixed step each frame, scaled by timeScale.
namespace UnityEngine
{
    public static class Time
    {
        /// <summary>The length of one frame in unscaled seconds (not Unity API: the host's fixed frame step).</summary>
        public const float FrameStep = 1f / 60f;

        static float fixedAccumulator, levelLoadTime;
        internal static bool inFixedStep;

        public static float time { get; private set; }
        internal static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
        public static float unscaledDeltaTime { get; private set; }
        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : unscaledDeltaTime * timeScale; } }
        internal const float fixedDeltaTime = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        /// <summary>
        /// This is stored but never read, so each frame still advances by FrameStep; in Unity a
        /// nonzero value makes each frame advance time by 1/captureFramerate.
        /// </summary>
        public static int captureFramerate { get; set; }

        internal static void BeginFrame()
        {
            frameCount++;
            unscaledDeltaTime = FrameStep;
            unscaledTime += FrameStep;
            time += FrameStep * timeScale;
            fixedAccumulator += FrameStep * timeScale;
        }

        internal static bool TakeFixedStep()
        {
            if (fixedAccumulator < fixedDeltaTime) return false;
            fixedAccumulator -= fixedDeltaTime;
            return true;
        }

        internal static void LevelLoaded() { levelLoadTime = time; }

        internal static void Reset()
        {
            time = unscaledTime = fixedAccumulator = levelLoadTime = 0f;
            timeScale = 1f;
            frameCount = 0;
        }
    }
}
