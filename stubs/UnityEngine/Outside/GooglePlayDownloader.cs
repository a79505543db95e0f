// Stand-in for the Google Play expansion-file downloader plug-in: a device stand-in that runs on
// Android with external storage available and whose main OBB is already present (the game's data
// ships with the program), so FetchOBB has nothing to download.
using UnityEngine;

public static class GooglePlayDownloader
{
	public static bool RunningOnAndroid() { return true; }

	public static string GetExpansionFilePath()
	{
		return System.IO.Path.Combine(EngineHost.DataPath, "Android", "obb", AndroidDevice.PackageName);
	}

	public static string GetMainOBBPath(string expansionFilePath)
	{
		return expansionFilePath == null ? null : System.IO.Path.Combine(expansionFilePath, "main." + AndroidDevice.VersionCode + "." + AndroidDevice.PackageName + ".obb");
	}

	public static void FetchOBB() { }
}
