// Stand-in for the game engine: application state, level loading, URLs and paths (settings through EngineHost).
namespace UnityEngine
{
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static bool isEditor => false;
        public static string persistentDataPath { get { System.IO.Directory.CreateDirectory(EngineHost.DataPath); return EngineHost.DataPath; } }
        /// <summary>
        /// In this stub dataPath is the same folder as persistentDataPath, which it also creates;
        /// in Unity they are separate folders.
        /// </summary>
        public static string dataPath => persistentDataPath;
        public static string version => "1.0";
        public static int targetFrameRate { get; set; } = -1;
        public static NetworkReachability internetReachability => EngineHost.InternetReachability;
        public static int loadedLevel => EngineHost.loadedLevel;
        public static string loadedLevelName => EngineHost.loadedLevelName;

        public static void LoadLevel(int index) => EngineHost.RequestLevel(index);
        public static void LoadLevel(string name) => EngineHost.RequestLevel(name);

        public static void OpenURL(string url)
        {
            EngineHost.OpenedUrls.Add(url);
            System.Console.WriteLine("[OpenURL] " + url);
        }

        public static void Quit()
        {
            EngineHost.QuitRequested = true;
            Debug.Log("Application.Quit");
        }
    }
}
