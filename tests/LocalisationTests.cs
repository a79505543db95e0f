/*
 * Loads a one-object level holding LocaManager and FontManager on a chosen device locale. On it
 * the tests check locale fallback, string lookup, the editor's round trip through text and file,
 * and font choice by language. GuiScaling's hit test runs without that level, and the last test
 * runs the whole start program in German. The static fonts field keeps the FontManager built by
 * the level, so a test can compare GetFont with the exact Font objects.
 */
using System.IO;
using System.Text;
using GarvoMex;
using Host;
using UnityEngine;
using Xunit;

/// <summary>Device locale with fallback, loca strings, the loca editing API, fonts by language and
/// the scaled immediate-mode GUI.</summary>
public class LocalisationTests
{
	static FontManager fonts;

	/// <summary>A level holding LocaManager and FontManager as the boot scene does, started on a
	/// device with the given locale.</summary>
	static void Boot(string deviceLocale, string[] supported = null, TextAsset table = null)
	{
		EngineHost.Reset();
		// The table is registered under the second supported locale, so passing a table requires a
		// supported array with at least two entries.
		if (table != null) EngineHost.RegisterResource("xml/loca_" + supported[1], table);
		// Each boot gets its own temp data folder.
		EngineHost.DataPath = Path.Combine(Path.GetTempPath(), "loca-" + System.Guid.NewGuid().ToString("N"));
		AndroidDevice.Locale = deviceLocale;
		EngineHost.RegisterLevel(0, "loca", () =>
		{
			GameObject go = new GameObject("Game");
			go.AddComponent<LocaManager>().supportedLocales = supported ?? new[] { "en", "de" };
			fonts = go.AddComponent<FontManager>();
			fonts.fontStd = new Font("Std");
			fonts.fontStdBold = new Font("StdBold");
			fonts.fontUnicode = new Font("Unicode");
			fonts.fontUnicodeBold = new Font("UnicodeBold");
		});
		EngineHost.LoadLevel(0);
		EngineHost.Frame();
	}

	/// <summary>
	/// de_AT falls back to its language "de", while pt_BR has no supported language and falls back
	/// to English.
	/// </summary>
	[Theory]
	[InlineData("de_AT", "de", "Neuigkeiten")]
	[InlineData("de", "de", "Neuigkeiten")]
	[InlineData("pt_BR", "en", "News")]
	public void DeviceLocaleFallsBackToItsLanguageThenEnglish(string deviceLocale, string locale, string news)
	{
		Boot(deviceLocale);

		Assert.Equal(locale, LocaManager.GetLocale());
		Assert.Equal(news, LocaManager.GetString("BUTTON_NEWS"));
	}

	[Fact]
	public void StringsAreScopedToDefaultAndMarkMissingOrEmptyIds()
	{
		Boot("en_US");

		// An id without a group is looked up in Default. A missing id comes back as
		// "UNKNOWN_LOCA_" plus its scoped id, and an empty id as "ERROR". Exists is scoped the
		// same way, so BUTTON_NEWS in the Menu group does not exist.
		Assert.Equal("For parents:\nhold the button to continue.", LocaManager.GetString("PARENTAL_INFO"));
		Assert.Equal(LocaManager.GetString("PARENTAL_INFO"), LocaManager.GetString("Default.PARENTAL_INFO"));
		Assert.Equal("UNKNOWN_LOCA_Default.NO_SUCH_TEXT", LocaManager.GetString("NO_SUCH_TEXT"));
		Assert.Equal("ERROR", LocaManager.GetString(""));
		Assert.True(LocaManager.Exists("BUTTON_NEWS"));
		Assert.False(LocaManager.Exists("Menu.BUTTON_NEWS"));
	}

	[Fact]
	public void EditedTableRoundTripsThroughTextAndFile()
	{
		Boot("en_US");
		ILocaEdit editor = ILocaManager.GetEditor();
		editor.InitNewLocaTable("fr");
		// Ids must be "Group.Key"; an id without a group is refused, and setting an empty text
		// drops the entry, so GONE is not saved.
		Assert.True(editor.Set("Default.HELLO", "Bonjour"));
		Assert.True(editor.Set("Menu.PLAY", "Jouer"));
		Assert.True(editor.Set("Menu.GONE", "x"));
		Assert.True(editor.Set("Menu.GONE", ""));
		Assert.False(editor.Set("NOGROUP", "x"));
		string text = editor.SaveToText();
		string file = Path.Combine(EngineHost.DataPath, "loca_fr.xml");
		// The folder must exist before Save writes the file; Save's return value is compared with
		// a fixed expected string.
		Directory.CreateDirectory(EngineHost.DataPath);
		Assert.Equal("BJejnoru", editor.Save(file));

		ILocaManager loca = ILocaManager.Instance();
		foreach (bool fromFile in new[] { false, true })
		{
			// Resetting the table to "en" before each load shows that the "fr" locale and the two
			// entries come from the load, once from text and once from the file.
			editor.InitNewLocaTable("en");
			Assert.True(fromFile ? loca.Load(file) : loca.LoadFromText(Encoding.UTF8.GetBytes(text)));
			Assert.Equal("fr", loca.CurrentLocale);
			Assert.Equal(2, loca.NumEntries);
			Assert.Equal(new[] { "Default", "Menu" }, editor.GetLocaGroupNames());
			Assert.Equal(new[] { "PLAY" }, editor.GetLocaIDs("Menu"));
			Assert.Equal(new[] { "Default.HELLO", "Menu.PLAY" }, loca.GetKeys());
			Assert.Equal("Jouer", LocaManager.GetString("Menu.PLAY"));
		}
	}

	/// <summary>
	/// No Russian table ships with the game, so the test registers one. Russian then selects the
	/// Unicode fonts, while English keeps the standard ones.
	/// </summary>
	[Theory]
	[InlineData("en_US", "en", false)]
	[InlineData("ru_RU", "ru", true)]
	public void FontsAreStandardForLatinLanguagesAndUnicodeOtherwise(string deviceLocale, string locale, bool unicode)
	{
		// No Russian table ships with the game: the test brings one.
		Boot(deviceLocale, new[] { "en", locale }, locale == "ru" ? new TextAsset("<language id=\"ru\"><Default><BUTTON_NEWS>Новости</BUTTON_NEWS></Default></language>") : null);

		Assert.Equal(locale, LocaManager.GetLocale());
		Assert.Same(unicode ? fonts.fontUnicode : fonts.fontStd, FontManager.GetFont(FontType.normal));
		Assert.Same(unicode ? fonts.fontUnicodeBold : fonts.fontStdBold, FontManager.GetFont(FontType.bold));
	}

	[Theory]
	[InlineData(400, 1336, true)]
	[InlineData(150, 1336, false)]
	public void FingerHitTestMapsScreenPointsIntoScaledGuiRects(float x, float y, bool inside)
	{
		// At 2048x1536 the factor is 2. The rect (100, 50, 200, 100) covers screen x 200..600 and,
		// from the bottom, y 1536-300..1536-100 = 1236..1436. So (400, 1336) is inside, while x
		// 150 is left of it.
		EngineHost.Reset();
		EngineHost.ScreenWidth = 2048;
		EngineHost.ScreenHeight = 1536;
		new GameObject("Game").AddComponent<GuiScaling>();

		Assert.Equal(2f, GuiScaling.factor);
		// Rect in GUI units (origin top left); the finger in screen pixels (origin bottom left).
		Assert.Equal(inside, GuiScaling.IsFingerInScaledRect(new Vector2(x, y), new Rect(100, 50, 200, 100)));
	}

	// --- job: the start program on a German device locale ---

	[Fact]
	public void JobTextsFollowTheDeviceLocale()
	{
		// The German start program still uses the standard font.
		TestHost.Boot(locale: "de_AT");
		Assert.Equal("Std", FontManager.GetFont(FontType.normal).name);

		TestHost.Run("click OptionsButton");
		// Commands.Texts lists the visible texts with a "Text: " prefix.
		Assert.Contains("Text: Mitwirkende", Commands.Texts());
		TestHost.Run("click CloseOptionsButton", "click PlayButton", "click Slot1Button", "wait 3");
		Assert.Equal(PopupType.InfoText, Game.GetMenuController().GetPopup().type);
		Assert.Contains("Text: Willkommen auf deinem Hof!\nTippe auf ein Gebäude, um hineinzugehen.", Commands.Texts());
	}
}
