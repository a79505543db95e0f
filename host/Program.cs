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
			for (int i = 0; i < args.Length; i += 2)
			{
				string value = i + 1 < args.Length ? args[i + 1] : null;
				if (args[i] == "--data" && value != null) data = value;
				else if (args[i] == "--locale" && value != null) locale = value;
				else
				{
					Console.Error.WriteLine("usage: Host [--data <folder>] [--locale <ll_CC>]");
					return 2;
				}
			}
			if (!Scenes.IsUsableDataFolder(data))
			{
				Console.Error.WriteLine("refusing data folder " + Path.GetFullPath(data) + ": give a folder of your own");
				return 2;
			}
			Scenes.Boot(data, locale);
			Commands.RunUntilMainMenu();
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				// Application.Quit (the back key on the main menu) ends the program.
				if (!Commands.Run(line)) break;
			}
			return 0;
		}
	}
}
