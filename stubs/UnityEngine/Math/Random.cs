// Stand-in for the game engine: random numbers.
namespace UnityEngine
{
    public static class Random
    {
        static readonly System.Random rng = new System.Random();
        public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
        public static float Range(float min, float max) => min + (max - min) * (float)rng.NextDouble();
    }
}
