// Stand-in for the game engine: device info, quality levels, activity indicator, lightmaps and gizmos.
namespace UnityEngine
{
    public static class SystemInfo
    {
        public static int systemMemorySize => 2048;
    }

    public static class QualitySettings
    {
        // The game's quality levels, which QualitySetter picks by name.
        public static string[] names => new[] { "low", "medium", "high" };
        internal static int level = 2;
        public static void SetQualityLevel(int index)
        {
            level = Mathf.Clamp(index, 0, names.Length - 1);
            System.Console.WriteLine("[Quality] " + names[level]);
        }
    }

    public enum AndroidActivityIndicatorStyle { Large }

    // The activity indicator is not drawn.
    public static class Handheld
    {
        public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style) { }
        public static void StartActivityIndicator() { }
        public static void StopActivityIndicator() { }
    }

    public sealed class LightmapData
    {
        public Texture2D lightmapColor { get; set; }
        public Texture2D lightmapDir { get; set; }
    }

    public sealed class LightProbes : Object { }

    public static class LightmapSettings
    {
        public static LightmapData[] lightmaps { get; set; } = new LightmapData[0];
        public static LightProbes lightProbes { get; set; }
    }

    public static class Gizmos
    {
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}
