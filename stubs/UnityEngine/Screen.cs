// Stand-in for the game engine: screen size (set through EngineHost) and orientation.
namespace UnityEngine
{
    public enum ScreenOrientation { LandscapeLeft, AutoRotation }
    public enum DeviceOrientation { Unknown }

    public static class Screen
    {
        public static int width => EngineHost.ScreenWidth;
        public static int height => EngineHost.ScreenHeight;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
    }
}
