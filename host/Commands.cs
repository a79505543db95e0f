// Typed commands: each line is echoed as "> line", then reaches the game through the engine
// stand-in's input (GUI clicks, keys, pointer) and the frames that follow.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Host
{
	public static class Commands
	{
		const float FrameTime = 1f / 60f;

		/// <summary>Runs frames until the main menu popup is up, at most about 5 s of game time.</summary>
		public static void RunUntilMainMenu()
		{
			for (int i = 0; i < 300 && OpenPopup() != PopupType.MainMenu; i++) EngineHost.Frame(FrameTime);
		}

		/// <summary>Runs one command line; false once the program should end (quit, or the game
		/// quit itself).</summary>
		public static bool Run(string line)
		{
			string[] a = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (a.Length == 0) return true;
			Console.WriteLine("> " + line.Trim());
			try
			{
				switch (a[0])
				{
					case "quit": return false;
					case "click": Click(string.Join(" ", a.Skip(1))); break;
					case "gui": EngineHost.GuiClick(new Vector2(F(a[1]), F(a[2]))); Frames(1); break;
					case "key": EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), a[1], true)); Frames(1); break;
					case "drag": Drag(new Vector2(F(a[1]), F(a[2])), new Vector2(F(a[3]), F(a[4]))); break;
					case "tilt": EngineHost.Acceleration = new Vector3(F(a[1]), F(a[2]), F(a[3])); Frames(1); break;
					case "net": EngineHost.InternetReachability = a[1] == "on" ? NetworkReachability.ReachableViaLocalAreaNetwork : a[1] == "off" ? NetworkReachability.NotReachable : throw new ArgumentException(); Frames(1); break;
					case "hold": EngineHost.PointerDown(new Vector2(F(a[1]), F(a[2]))); Frames(Mathf.CeilToInt(F(a[3]) / FrameTime)); EngineHost.PointerUp(); Frames(1); break;
					case "frames": Frames(int.Parse(a[1])); break;
					case "wait": Frames(Mathf.CeilToInt(F(a[1]) / FrameTime)); break;
					case "state": State(); break;
					case "texts": foreach (string t in Texts()) Console.WriteLine(t); break;
					default: Console.WriteLine("unknown command: " + a[0] + " (click, gui, key, drag, hold, tilt, net, frames, wait, state, texts, quit)"); break;
				}
			}
			catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
			{
				Console.WriteLine("bad arguments: " + line.Trim());
			}
			return !EngineHost.QuitRequested;
		}

		static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

		static void Frames(int n) { EngineHost.RunFrames(n, FrameTime); }

		/// <summary>An active UIButton is clicked through the immediate-mode GUI at the centre of its
		/// rect; a uGUI Button gets its onClick when interactable.</summary>
		static void Click(string name)
		{
			GameObject[] named = EngineHost.SceneObjects.Where(g => g.name == name && g.activeInHierarchy).ToArray();
			UIButton button = named.Select(g => g.GetComponent<UIButton>()).FirstOrDefault(b => b != null);
			UnityEngine.UI.Button uiButton = named.Select(g => g.GetComponent<UnityEngine.UI.Button>()).FirstOrDefault(b => b != null);
			if (button != null) EngineHost.GuiClick(button.GetComponent<UIElement>().GetScreenRect().center);
			else if (uiButton != null && uiButton.interactable) uiButton.onClick.Invoke();
			else
			{
				Console.WriteLine(uiButton != null ? "button " + name + " is not interactable" : "no active button named " + name);
				return;
			}
			Frames(1);
		}

		static void Drag(Vector2 from, Vector2 to)
		{
			EngineHost.PointerDown(from);
			Frames(1);
			for (int i = 1; i <= 10; i++)
			{
				EngineHost.PointerMove(Vector2.Lerp(from, to, i / 10f));
				Frames(1);
			}
			EngineHost.PointerUp();
			Frames(1);
		}

		/// <summary>Nothing is drawn: the texts the visible text components hold stand for the
		/// screen, as "object: text".</summary>
		public static string[] Texts()
		{
			return EngineHost.SceneObjects.Where(g => g.activeInHierarchy).SelectMany(g =>
				g.GetComponents<UITextField>().Where(t => t.enabled).Select(t => t.text)
				.Concat(g.GetComponents<UnityEngine.UI.Text>().Where(t => t.enabled).Select(t => t.text))
				.Where(t => !string.IsNullOrEmpty(t)).Select(t => g.name + ": " + t)).ToArray();
		}

		public static PopupType OpenPopup()
		{
			MenuController menu = UnityEngine.Object.FindObjectOfType<MenuController>();
			Popup popup = menu != null ? menu.GetPopup() : null;
			return popup != null ? popup.type : PopupType.None;
		}

		static void State()
		{
			Console.WriteLine("level: " + Application.loadedLevelName + "  popup: " + OpenPopup() + "  store: " + Store.IngameStoreUI.state);
			Console.WriteLine("locale: " + LocaManager.GetLocale() + "  news: " + NewsGUI.state + ", " + News.NewsSystem.entries?.Count + " entries, " + News.NewsSystem.numNewNews + " new");
			SaveData save = SaveGameHelper.GetSaveData();
			if (save == null)
			{
				Console.WriteLine("no save game loaded");
				return;
			}
			int xp = save.GetXp();
			Console.WriteLine("save: " + save.name + "  money: " + save.GetMoney() + "  xp: " + xp + " (level " + XP.GetLevelFromXp(xp) + ")");
			Horse[] horses = save.horses ?? new Horse[0];
			Horse current = HorseManager.GetHorse();
			Console.WriteLine("horses: " + string.Join(", ", horses.Select(h => h.horseType)) +
				"  current: " + (current != null ? current.horseType + " (energy " + current.energy + ")" : "none"));
		}
	}
}
