// The engine's part of the program: the build's levels (made by builders in code instead of scene
// files) and the assets the game loads from Resources.
using System.IO;
using System.Linq;
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		// Build indices the code relies on: QualitySetter loads 1, Game checks loadedLevel != 2 for
		// the main menu.
		const int BootLevel = 1, MainMenuLevel = 2;

		/// <summary>Resets the engine stand-in, registers the levels and resources and starts the
		/// preload level; frames are up to the caller. rateAnswer is the rate dialog button the
		/// device's user presses.</summary>
		public static void Boot(string dataPath, string locale = null, int width = 1024, int height = 768, int rateAnswer = 0)
		{
			EngineHost.Reset();
			AndroidDevice.Reset();
			if (locale != null) AndroidDevice.Locale = locale;
			AndroidDevice.RateDialogButton = rateAnswer;
			EngineHost.ScreenWidth = width;
			EngineHost.ScreenHeight = height;
			Directory.CreateDirectory(dataPath);
			EngineHost.DataPath = Path.GetFullPath(dataPath);

			EngineHost.RegisterLevel(0, "_lvl_preload", () => Add<QualitySetter>(Obj("QualitySetter")));
			EngineHost.RegisterLevel(BootLevel, "_lvl_boot", BootScene);
			EngineHost.RegisterLevel(MainMenuLevel, "_lvl_mainmenu", () => Add<Level>(Obj("MainMenu")));
			EngineHost.RegisterLevel(3, "_lvl_farm", Farm);
			EngineHost.RegisterLevel(4, "_lvl_stable", StableLevel);
			EngineHost.RegisterLevel(5, "_lvl_saddlehouse", SaddleHouseLevel);
			EngineHost.RegisterLevel(6, "_lvl_rideselection", () => Selection<RideSelection>("RideSelection", 6));
			EngineHost.RegisterLevel(7, "_lvl_outdoor_selection", () => Selection<OutdoorSelection>("OutdoorSelection", 7));
			EngineHost.RegisterLevel(8, "_lvl_ridinghallselection", () => Selection<RideSelection>("RidinghallSelection", 8));
			for (int i = 0; i < Halls.Length; i++)
			{
				var hall = Halls[i];
				EngineHost.RegisterLevel(9 + i, hall.level, () => RidingHallLevel(hall.level, hall.group, hall.firstVisit));
			}

			using (EngineHost.PrefabScope())
			{
				Templates();
			}
			EngineHost.LoadLevel(0);
		}

		/// <summary>The data folder is the game's own: not the file system root or a system folder.</summary>
		public static bool IsUsableDataFolder(string path)
		{
			string full = Path.GetFullPath(path).TrimEnd('/');
			string[] system = { "/bin", "/boot", "/dev", "/etc", "/lib", "/lib64", "/proc", "/run", "/sbin", "/sys", "/usr", "/var" };
			string home = System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile).TrimEnd('/');
			return full.Length > 0 && full != home && full != "/home" && full != "/tmp" && full != "/root"
				&& !system.Any(s => full == s || full.StartsWith(s + "/"));
		}
	}
}
