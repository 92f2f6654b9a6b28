// Engine stand-in: UnityEngine.Time, advanced by Headless.Frame.
namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static float maximumDeltaTime = 0.3333333f;

        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeSinceLevelLoad
        {
            get { return time - levelLoadTime; }
        }
        public static float fixedTime
        {
            get { return time; }
        }
        public static float smoothDeltaTime
        {
            get { return deltaTime; }
        }
        public static int frameCount { get; private set; }

        private static float levelLoadTime;

        internal static void Advance(float delta_time)
        {
            frameCount++;
            unscaledDeltaTime = delta_time;
            // Not capped at maximumDeltaTime here, unlike Unity, where deltaTime never exceeds it.
            deltaTime = delta_time * timeScale;
            time += deltaTime;
            unscaledTime += delta_time;
            realtimeSinceStartup += delta_time;
        }

        internal static void MarkLevelLoad()
        {
            levelLoadTime = time;
        }

        internal static void Reset()
        {
            timeScale = 1f;
            deltaTime = 0;
            unscaledDeltaTime = 0;
            time = 0;
            unscaledTime = 0;
            realtimeSinceStartup = 0;
            frameCount = 0;
            levelLoadTime = 0;
        }
    }
}
