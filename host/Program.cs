// The start program: does the engine's part (the levels Scenes builds, the player loop) and types
// the commands it reads from standard input into the game.
using System;
using System.IO;

namespace Host
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string data = "gamedata", locale = null;
			int width = 1024, height = 768, rateAnswer = 0;
			for (int i = 0; i < args.Length; i += 2)
			{
				string value = i + 1 < args.Length ? args[i + 1] : null;
				if (args[i] == "--data" && value != null) data = value;
				else if (args[i] == "--locale" && value != null) locale = value;
				else if (args[i] == "--screen" && ParseSize(value, out width, out height)) continue;
				else if (args[i] == "--rate-answer" && int.TryParse(value, out rateAnswer) && rateAnswer >= 0 && rateAnswer <= 2) continue;
				else
				{
					Console.Error.WriteLine("usage: Host [--data <folder>] [--locale <ll_CC>] [--screen <W>x<H>] [--rate-answer <0|1|2>]");
					return 2;
				}
			}
			if (!Scenes.IsUsableDataFolder(data))
			{
				Console.Error.WriteLine("refusing data folder " + Path.GetFullPath(data) + ": give a folder of your own");
				return 2;
			}
			Scenes.Boot(data, locale, width, height, rateAnswer);
			Commands.RunUntilMainMenu();
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				// Application.Quit (the back key on the main menu) ends the program.
				if (!Commands.Run(line)) break;
			}
			return 0;
		}

		/// <summary>"WxH" with both sides positive.</summary>
		static bool ParseSize(string value, out int width, out int height)
		{
			string[] wh = (value ?? "").Split('x');
			width = height = 0;
			return wh.Length == 2 && int.TryParse(wh[0], out width) && int.TryParse(wh[1], out height) && width > 0 && height > 0;
		}
	}
}
