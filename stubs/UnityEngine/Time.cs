// Stand-in for UnityEngine.Time: a fixed step per frame, so that runs repeat exactly.
namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }

        public static float time { get; private set; }

        public static float unscaledTime { get; private set; }

        public static float realtimeSinceStartup
        {
            // Unity reads the wall clock here; this stub returns unscaledTime, which grows only by
            // the frame step.
            get { return unscaledTime; }
        }

        public static float timeScale { get; set; } = 1f;

        public static float fixedDeltaTime { get; } = 0.02f;

        public static int frameCount { get; private set; }

        internal static void BeginFrame(float step)
        {
            frameCount++;
            deltaTime = step * timeScale;
            time += deltaTime;
            unscaledTime += step;
        }

        internal static void Reset()
        {
            deltaTime = 0f;
            time = 0f;
            unscaledTime = 0f;
            timeScale = 1f;
            frameCount = 0;
        }
    }
}
