using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Host;
using UnityEngine;

/// <summary>The start program as the tests drive it: fresh data folders, a boot as of a new
/// process, typed commands and lookups of scene objects.</summary>
static class TestHost
{
	internal static string NewFolder()
	{
		string path = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(path);
		return path;
	}

	/// <summary>Boots as the start program does, up to the main menu, on a fresh data folder unless
	/// one is given; setup runs before the first frame. Game state a new process would not hold
	/// (owned in-apps, premium and permission flags, the focus holder, the zoom switches) is cleared.</summary>
	internal static string Boot(string data = null, string locale = null, Action setup = null)
	{
		const BindingFlags hidden = BindingFlags.NonPublic | BindingFlags.Static;
		((List<InAppType>)typeof(Game).GetField("availableItems", hidden).GetValue(null)).Clear();
		typeof(Game).GetField("m_IsPremiumVersion", hidden).SetValue(null, false);
		typeof(Game).GetField("m_PermissionsGranted", hidden).SetValue(null, false);
		typeof(FocusManager).GetField("holder", hidden).SetValue(null, null);
		FocusManager.SetLocked(false);
		ClickBehaviorZoomTo.isEnabled = SwipeBehaviorZoomTo.isEnabled = true;
		data = data ?? NewFolder();
		Scenes.Boot(data, locale);
		setup?.Invoke();
		Commands.RunUntilMainMenu();
		return data;
	}

	internal static void Run(params string[] lines) { foreach (string line in lines) Commands.Run(line); }

	/// <summary>Boots and starts a new game in slot 1: on the farm with the welcome message closed.</summary>
	internal static string NewGame()
	{
		string data = Boot();
		Run("click PlayButton", "click Slot1Button", "wait 3", "click ContinueButton");
		return data;
	}

	internal static Popup CurrentPopup() { return Game.GetMenuController().GetPopup(); }

	/// <summary>The first scene object of that name that has a T.</summary>
	internal static T Find<T>(string name) where T : Component
	{
		return EngineHost.SceneObjects.Where(g => g.name == name).Select(g => g.GetComponent<T>()).First(c => c != null);
	}

	/// <summary>A tap on the screen point of the object's position raised by up.</summary>
	internal static void Tap(string name, float up = 0)
	{
		Vector3 p = Camera.main.WorldToScreenPoint(Find<Transform>(name).position + Vector3.up * up);
		Run(FormattableString.Invariant($"drag {p.x} {p.y} {p.x} {p.y}"));
	}
}
