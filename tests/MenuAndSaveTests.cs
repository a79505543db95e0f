/*
 * Covers the main menu's popup rules and its back key, the storage permission dialogs and save
 * migration. It also covers the XML save file's round trip and failures, challenge unlocks, and
 * two start-program jobs for options and save slots. Tests either boot through TestHost or reset
 * EngineHost onto a fresh folder. Boot returns the data folder, and passing it back restarts the
 * game on the same files, so persisted options and slots can be checked.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestHost;

/// <summary>Boot and main menu, options, the storage permission prompt and the save slots.</summary>
public class MenuAndSaveTests
{
	/// <summary>
	/// Reads whether the main menu's music source is playing.
	/// </summary>
	static bool MusicPlaying() { return Find<AudioSource>("_MainMenuMusic").isPlaying; }

	// --- rules ---

	public enum Outcome { Same, New, None, Other }

	/// <summary>
	/// With the main menu open: Skip keeps the same instance, Reopen gives a new main menu and
	/// Close leaves no popup. A different type shows the new popup, so Notify ends up current.
	/// </summary>
	[Theory]
	[InlineData(PopupType.MainMenu, PopupBehavior.SkipIfAlreadyPresent, Outcome.Same)]
	[InlineData(PopupType.MainMenu, PopupBehavior.ReopenIfAlreadyPresent, Outcome.New)]
	[InlineData(PopupType.MainMenu, PopupBehavior.CloseIfAlreadyPresent, Outcome.None)]
	[InlineData(PopupType.Notify, PopupBehavior.SkipIfAlreadyPresent, Outcome.Other)]
	public void ShowPopupHandlesTheOpenPopupByBehavior(PopupType type, PopupBehavior behavior, Outcome outcome)
	{
		Boot();
		Popup before = CurrentPopup();
		Assert.Equal(PopupType.MainMenu, before.type);

		Game.GetMenuController().ShowPopup(type, behavior);

		Popup after = CurrentPopup();
		switch (outcome)
		{
			case Outcome.Same: Assert.Same(before, after); break;
			case Outcome.New: Assert.Equal(PopupType.MainMenu, after.type); Assert.NotSame(before, after); break;
			case Outcome.None: Assert.Null(after); break;
			case Outcome.Other: Assert.Equal(PopupType.Notify, after.type); break;
		}
	}

	[Fact]
	public void BackKeyHandlesParentalPopupThenNewsThenPopupThenQuits()
	{
		Boot();
		// Clicking at GUI point (512, 738) hits the news start button, which opens the parental
		// gate; Escape closes the gate and leaves the news at its start state.
		Run("wait 2", "gui 512 738"); // the news start button opens the parental gate
		Run("key Escape", "wait 1");
		Assert.Equal(News.GuiState.start, NewsGUI.state);
		Assert.False(NewsGUI.instance.GetComponent<ParentalPopup>().enabled);
		Assert.False(CrossPromoWrapper.isCrossPromoOpen());

		Game.GetMenuController().ShowPopup(PopupType.Notify);
		News.NewsSystem.Activate(true);
		// With a popup open and the news active, Escape ends the news first and leaves the Notify
		// popup in place.
		Run("key Escape");
		Assert.Equal(News.GuiState.start, NewsGUI.state);
		Assert.Equal(PopupType.Notify, CurrentPopup().type);

		// Escape closes the popup back to the main menu; only Escape on the main menu itself
		// requests quitting.
		Run("key Escape");
		Assert.Equal(PopupType.MainMenu, CurrentPopup().type);
		Assert.False(EngineHost.QuitRequested);

		Run("key Escape");
		Assert.True(EngineHost.QuitRequested);
	}

	[Fact]
	public void StoreOverTheMainMenuAfterHomeHasNoCoinsAndBackClosesItBeforeQuitting()
	{
		NewGame();
		Run("click HomeButton", "wait 1", "click StoreStartButton", "wait 1");
		Assert.True(Game.storeVisible);
		// Home cleared the save, so the store over the main menu has no coins, and the coins
		// callback creates no save data.
		Assert.Equal(0, Store.IngameStore.coins);
		Store.IngameStore.SetCoinsCallback(50);
		Assert.Null(Game.GetSaveData());

		// Escape closes the store back to its start state before a second Escape quits.
		Run("key Escape", "wait 2");
		Assert.Equal(Store.IngameStoreUI.StoreState.start, Store.IngameStoreUI.state);
		Assert.False(EngineHost.QuitRequested);
		Run("key Escape");
		Assert.True(EngineHost.QuitRequested);
	}

	[Theory]
	[InlineData(1)]
	[InlineData(2)]
	public void PermissionWarningAsksAndItsDialogRequestsOrOpensSettings(int warning)
	{
		Boot();
		AndroidDevice.StoragePermissionGranted = false;

		// With permission denied, both checks return false and show the matching dialog. Its
		// button grants the permission for warning 1 and opens the settings once for warning 2, so
		// only the first case passes a later check.
		bool granted = warning == 1 ? Game.CheckPermissionsWarning_1() : Game.CheckPermissionsWarning_2();

		Assert.False(granted);
		Assert.Equal("HorseWorld: " + LocaManager.GetString("PERMISSION_TEXT_" + warning), AndroidDevice.LastDialog);
		// The first dialog's button asks for the permission, the second's opens the settings.
		Assert.Equal(warning == 1, AndroidDevice.StoragePermissionGranted);
		Assert.Equal(warning == 2 ? 1 : 0, AndroidDevice.SettingsOpened);
		Assert.Equal(warning == 1, Game.CheckPermissionsWarning_1());
	}

	[Fact]
	public void SavingWithoutPermissionStopsPlaying()
	{
		string data = Boot();
		SaveGameHelper.CreateNewSaveGame(new SaveGameSlot { fileName = "savegame1.xml", locaId = "SAVESLOT_1" });
		Game.GetMenuController().HideMainMenu();
		// The boot's main menu already asked, and this first check finds the permission not
		// granted.
		Assert.False(Game.CheckPermissions());

		// Saving without permission drops the save data and writes no file.
		Game.Save();

		Assert.Null(Game.GetSaveData());
		Assert.False(File.Exists(Path.Combine(data, "savegame1.xml")));
	}

	[Fact]
	public void MigrationPadsOldArraysAndPaysTheLevelMoneyOnce()
	{
		SaveData save = new SaveData
		{
			m_xp = XP.GetXpForLevel(5), hasSeenRiding = new[] { false, true }, purchasedDecoIds = null,
			achievementData = new AchievementData { strokeGameCounts = new[] { 3 } },
		};

		// Running migration twice shows it is repeatable. Arrays are padded to 11 and 19 while
		// keeping old values, and null deco ids become empty. A level-5 save gets 5 money once and
		// the challenges up to id 4.
		save.SavegameMigration();
		save.SavegameMigration();

		Assert.Equal(11, save.hasSeenRiding.Length);
		Assert.True(save.hasSeenRiding[1]);
		Assert.Equal(19, save.achievementData.strokeGameCounts.Length);
		Assert.Equal(3, save.achievementData.strokeGameCounts[0]);
		Assert.Equal(19, save.ponyAchievementData.strokeGameCounts.Length);
		Assert.Empty(save.purchasedDecoIds);
		Assert.Equal(5, save.GetMoney());
		// An old save without unlock flags gets the challenges its XP reaches.
		Assert.True(save.unlockedChallenges[4]);
		Assert.False(save.unlockedChallenges[5]);
	}

	[Fact]
	public void SaveDataRoundTripsThroughTheXmlFile()
	{
		EngineHost.Reset();
		EngineHost.DataPath = NewFolder();
		SaveData save = new SaveData { name = "Anna", m_xp = 90, m_money = 7, activeHorseSlot = 1, hasSeenStable = true };
		save.horses = new[] { new Horse { horseType = HorseType.BigBrownHorse }, new Horse { horseType = HorseType.Appaloosa, slot = 1, name = "Bo", energy = 80, equippedItems = new[] { 1, 6 } } };
		save.riding = new[] { new RidingChallengeInfo { id = 4, numPlayed = 2, best = new RidingResult { gatesCompleted = 3, laptime = 21.5f } } };
		// Unlocking id 2 grows the flags to three, with only index 2 set.
		save.UnlockChallenge(2);

		SaveGameManager.WriteSaveGame(save, "slot.xml");
		SaveData loaded = (SaveData)SaveGameManager.LoadSaveGame("slot.xml", typeof(SaveData));

		// Tuples compare several loaded fields in one assertion.
		Assert.Equal(("Anna", 90, 7, 1, true), (loaded.name, loaded.GetXp(), loaded.GetMoney(), loaded.activeHorseSlot, loaded.hasSeenStable));
		Assert.Equal(HorseType.Appaloosa, loaded.horses[1].horseType);
		Assert.Equal(("Bo", 80f, 1), (loaded.horses[1].name, loaded.horses[1].energy, loaded.horses[1].slot));
		Assert.Equal(new[] { 1, 6 }, loaded.horses[1].equippedItems);
		Assert.Equal((4, 2, 3, 21.5f), (loaded.riding[0].id, loaded.riding[0].numPlayed, loaded.riding[0].best.gatesCompleted, loaded.riding[0].best.laptime));
		Assert.Equal(new[] { false, false, true }, loaded.unlockedChallenges);
	}

	/// <summary>
	/// Writing this type is expected to fail, and the test then reads the earlier save back
	/// unchanged.
	/// </summary>
	public class Unwritable : ISaveGame { public System.IDisposable part; }

	[Fact]
	public void AFailedSaveKeepsTheOldFile()
	{
		EngineHost.Reset();
		EngineHost.DataPath = NewFolder();
		SaveGameManager.WriteSaveGame(new SaveData { name = "Anna" }, "slot.xml");
		SaveGameManager.WriteSaveGame(new Unwritable(), "slot.xml");

		Assert.Equal("Anna", ((SaveData)SaveGameManager.LoadSaveGame("slot.xml", typeof(SaveData))).name);
	}

	[Theory]
	[InlineData("<SaveData><m_xp>12")]
	[InlineData(null)]
	public void AnUnreadableOrMissingSaveLoadsAsNull(string content)
	{
		EngineHost.Reset();
		EngineHost.DataPath = NewFolder();
		if (content != null) File.WriteAllText(Path.Combine(EngineHost.DataPath, "slot.xml"), content);

		Assert.Null(SaveGameManager.LoadSaveGame("slot.xml", typeof(SaveData)));
	}

	[Fact]
	public void ChallengesUnlockByIdAndGrowTheFlags()
	{
		EngineHost.Reset();
		GateChallenge free, locked;
		using (EngineHost.PrefabScope())
		{
			free = new GameObject("free").AddComponent<GateChallenge>();
			locked = new GameObject("locked").AddComponent<GateChallenge>();
		}
		free.id = 5;
		free.needsUnlock = false;
		locked.id = 3;
		locked.needsUnlock = true;
		SaveData save = new SaveData();

		// A challenge without needsUnlock is always open; the locked one opens only once flag 3 is
		// set.
		Assert.True(save.IsChallengeUnlocked(free));
		Assert.False(save.IsChallengeUnlocked(locked));
		save.UnlockChallenge(1);
		Assert.False(save.IsChallengeUnlocked(locked));
		save.UnlockChallenge(3);
		// The flags grew to four on unlocking 3, and unlocking 0 afterwards sets index 0 in the
		// grown array.
		save.UnlockChallenge(0);
		Assert.True(save.IsChallengeUnlocked(locked));
		Assert.Equal(new[] { true, true, false, true }, save.unlockedChallenges);
	}

	[Fact]
	public void ChallengeInfoIsAddedOnceForTheCurrentHorse()
	{
		Boot();
		SaveGameHelper.CreateNewSaveGame(new SaveGameSlot { fileName = "savegame1.xml", locaId = "SAVESLOT_1" });
		SaveData save = Game.GetSaveData();
		// With no horse, the per-horse array is null and the info is added to the save's own
		// riding list.
		Assert.Null(save.GetChallengeInfoArrayForCurrentHorse());
		RidingChallengeInfo info = save.GetChallengeInfoForCurrentHorse(7);	// no horse yet: the save's list

		HorseManager.AddHorse(HorseType.BigBrownHorse);

		Assert.Equal(7, info.id);
		// After a horse is added, id 7 still resolves to the same object, and the save's list
		// holds it only once.
		Assert.Same(info, save.GetChallengeInfoForCurrentHorse(7));
		Assert.Same(info, save.riding.Single());
	}

	[Fact]
	public void APopupClosesAfterItsAnimationWhileTheGameIsPaused()
	{
		Boot();
		Run("click PlayButton", "click Slot1Button", "wait 3");
		Assert.Equal(PopupType.InfoText, CurrentPopup().type);
		// The close still finishes after a second at time scale 0, so the close animation does not
		// depend on scaled time.
		Time.timeScale = 0;	// as a popup that pauses on open leaves it
		Game.GetMenuController().OnClosePopup(null);
		Run("wait 1");
		Assert.Null(CurrentPopup());
	}

	// --- jobs ---

	[Fact]
	public void JobMenuAndOptions()
	{
		string data = Boot();
		Assert.Equal("_lvl_mainmenu", Application.loadedLevelName);
		Assert.Equal(PopupType.MainMenu, CurrentPopup().type);
		Assert.True(CrossPromoWrapper.isButtonVisible());
		Assert.True(MusicPlaying());
		Assert.False(Game.isMusicMuted() || Game.isSoundMuted());
		Assert.Equal(Store.IngameStoreUI.StoreState.start, Store.IngameStoreUI.state);
		Assert.Same(Object.FindObjectOfType<Game>(), Store.IngameStore.GetCoinsCallback.Target);
		// The main menu asked for the storage permission; the first click finds it granted.
		Assert.Equal("HorseWorld: " + LocaManager.GetString("PERMISSION_TEXT_1"), AndroidDevice.LastDialog);
		Assert.False(Game.CheckPermissions());

		Run("click OptionsButton");
		Assert.True(Game.CheckPermissions());
		Assert.True(Options.isOpened());
		// The options show the build number and a privacy label joined by a no-break space.
		Assert.Equal("1.0 1", Find<UnityEngine.UI.Text>("BuildNumber").text);
		Assert.Equal("Privacy\u00A0policy", Find<UnityEngine.UI.Button>("PrivacyButton").GetComponentInChildren<UnityEngine.UI.Text>().text);
		Run("click MuteMusicButton", "click MuteSoundButton", "click CreditsButton");
		Assert.True(Find<RectTransform>("Credits").gameObject.activeSelf);
		Run("click CloseCreditsButton", "click ContactButton", "click PrivacyButton", "click CloseOptionsButton");
		Assert.False(Options.isOpened());
		// Contact opens a mail link first, then the privacy button opens the privacy page.
		Assert.StartsWith("mailto:", EngineHost.OpenedUrls[0]);
		Assert.Equal("http://www.publisher.example/en/privacy-policy/", EngineHost.OpenedUrls[1]);
		Assert.False(MusicPlaying());

		// Restarting on the same folder keeps both mutes, so the music stays off.
		Boot(data);
		Assert.True(Game.isMusicMuted() && Game.isSoundMuted());
		Assert.True(SoundOptions.m_IsSoundMuted);
		Assert.False(MusicPlaying());
		Run("key Escape");
		Assert.True(EngineHost.QuitRequested);
	}

	[Fact]
	public void JobSaveSlots()
	{
		string data = Boot();
		// Without saves, Play goes straight to the farm on slot 1 and writes savegame1.xml.
		Run("click PlayButton", "frames 3");
		Assert.Equal("_lvl_farm", Application.loadedLevelName);
		Assert.Equal(new[] { HorseType.BigBrownHorse, HorseType.BigWhiteHorse }, Game.GetSaveData().horses.Select(h => h.horseType));
		Assert.True(File.Exists(Path.Combine(data, "savegame1.xml")));
		// Reaching level 2 XP before going home shows as "2" stars on slot 1 after the restart.
		Game.GetSaveData().AddXp(XP.GetXpForLevel(2));
		Run("click HomeButton", "frames 3");
		Assert.Null(Game.GetSaveData());
		// Back on the farm: the first closes the welcome message, the next goes home.
		Run("click PlayButton", "frames 3", "click Slot2Button", "frames 3", "key Escape", "key Escape", "frames 3");
		Assert.Equal(PopupType.MainMenu, CurrentPopup().type);
		// A corrupt slot 3 file loads as null, so its slot is listed as "Empty".
		File.WriteAllText(Path.Combine(data, "savegame3.xml"), "<SaveData><m_xp>");

		Boot(data);
		Run("click PlayButton", "frames 3");
		SaveGameList list = CurrentPopup().GetComponent<SaveGameList>();
		Assert.Equal(new[] { "Game 1", "Game 2", "Empty" }, list.slots.Select(s => s.button.GetComponentInChildren<UITextField>().text));
		Assert.Equal(new[] { "2", "0", "0" }, list.slots.Select(s => s.stars.text));
		// Deleting slot 2 removes its file and relabels the slot "Empty".
		Run("click Slot2DeleteButton", "click YesButton");
		Assert.False(File.Exists(Path.Combine(data, "savegame2.xml")));
		Assert.Equal("Empty", list.slots[1].button.GetComponentInChildren<UITextField>().text);
		Run("click Slot1Button", "frames 3");
		Assert.Equal("_lvl_farm", Application.loadedLevelName);
		Assert.Equal(XP.GetXpForLevel(2), Game.GetSaveData().GetXp());
	}
}
