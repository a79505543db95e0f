// Stand-in for the game engine: frame time, advanced by EngineHost.Frame.
namespace UnityEngine
{
    public static class Time
    {
        static float scale = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get => scale; set => scale = Mathf.Max(0f, value); }

        internal static void Advance(float dt)
        {
            frameCount++;
            // realtimeSinceStartup adds up only the steps the host passes in, not wall-clock time
            // as in Unity.
            unscaledDeltaTime = dt; realtimeSinceStartup += dt;
            deltaTime = dt * scale; time += deltaTime;
        }
        internal static void Reset() { scale = 1f; deltaTime = unscaledDeltaTime = time = realtimeSinceStartup = 0f; frameCount = 0; }
    }
}
