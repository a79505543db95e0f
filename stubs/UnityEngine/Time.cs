// Stand-in for the game engine: frame time, advanced by EngineHost.Frame.
namespace UnityEngine
{
    public static class Time
    {
        static float scale = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup => unscaledTime;
        public static float timeSinceLevelLoad => time - levelStart;
        public static int frameCount { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get => scale; set => scale = Mathf.Max(0f, value); }
        static float levelStart;

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt; unscaledTime += dt;
            deltaTime = dt * scale; time += deltaTime;
        }
        internal static void LevelLoaded() => levelStart = time;
        internal static void Reset() { scale = 1f; deltaTime = unscaledDeltaTime = time = unscaledTime = levelStart = 0f; frameCount = 0; fixedDeltaTime = 0.02f; }
    }
}
