/*
 * Drives the farm, the stable and the grooming minigames through TestHost's typed commands, such
 * as taps, clicks, drags, keys and timed waits. It then checks the loaded level, the open popup,
 * the camera target and the save data. NewGameInStable, Focus and the small lookups are shared by
 * the tests. Focus waits long enough for the camera to arrive before a test acts on the focused
 * box. Some tests change static game state directly before running commands, such as a private
 * Game flag set through reflection or a minigame's cooldown, so each test starts from NewGame or
 * Boot.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using static TestHost;

/// <summary>
/// Farm (job 4), stable (job 5) and grooming minigames (job 6), on the scenes the start program
/// builds and driven by its typed commands.
/// </summary>
public class FarmAndStableTests
{
	/// <summary>A new game entered straight into the stable, its first-visit message closed.</summary>
	static Stable NewGameInStable()
	{
		// Loads the stable straight from a new game. Two frames let the first-visit message open,
		// Continue closes it, and the cast expects Game.level to be the Stable.
		NewGame();
		Game.LoadLevel("_lvl_stable");
		Run("frames 2", "click ContinueButton");
		return (Stable)Game.level;
	}

	/// <summary>
	/// FindObjectOfType gives the farm's HouseSelection, or null when the farm is not loaded.
	/// </summary>
	static HouseSelection Farm() { return UnityEngine.Object.FindObjectOfType<HouseSelection>(); }

	/// <summary>
	/// Reads the text of the current popup's InfoTextPopup, so call it only while an info popup is
	/// open.
	/// </summary>
	static string InfoText() { return CurrentPopup().GetComponent<InfoTextPopup>().text.text; }

	static CameraControl Cam { get { return CameraControl.GetInstance(); } }

	static void Focus(string name)
	{
		// The 1.5 s wait matches the camera test below: 0.5 s is not enough to reach a house, and
		// 1.5 s in total is.
		Cam.SetTarget(Find<Transform>(name).gameObject);
		Run("wait 1.5");
	}

	// ---- the jobs, run as typed into the start program ----

	[Fact]
	public void FarmJobEntersHousesFromTaps()
	{
		NewGame();
		// With no ride bought, tapping the ride house opens the store instead of entering, as the
		// focus theory below also expects.
		Tap("RideSelectionBuilding");
		Run("wait 2");
		Assert.Equal(Store.IngameStoreUI.StoreState.store, Store.IngameStoreUI.state);
		Run("click StoreCloseButton", "wait 3");

		Tap("StableBuilding");
		Run("wait 2");
		Assert.Equal("_lvl_stable", Application.loadedLevelName);
		// Continue closes the first-visit message, and Escape from the overview returns to the
		// farm, where the news popup is queued.
		Run("click ContinueButton", "key Escape", "wait 2");
		Assert.Equal(PopupType.News, CurrentPopup().type);

		Run("click CloseButton");
		Tap("SaddleHouseBuilding");
		Run("wait 2");
		Assert.Equal("_lvl_saddlehouse", Application.loadedLevelName);
	}

	[Fact]
	public void QuickBuyOnTheFarmEntersTheTappedHouseAndGrantsTheHorse()
	{
		NewGame();
		Game.GetSaveData().SetMoney(100);
		Tap("RideSelectionBuilding");
		// With 100 money, the quick buy in the horses tab grants the pony and enters the tapped
		// ride house.
		Run("wait 2", "click TabHorses", "click BuyCoinsButton", "wait 2");
		Assert.Equal("_lvl_rideselection", Application.loadedLevelName);
		Assert.True(HorseManager.HasHorse(HorseType.PremiumPony));
	}

	[Fact]
	public void StableJobSelectsAHorseOffersAnotherAndLeaves()
	{
		NewGame();
		Tap("StableBuilding");
		Run("wait 2", "click ContinueButton");
		// box_1 holds the second horse of a new game; selecting it makes it the active horse and
		// opens the minigame selection.
		Tap("box_1", 1.5f);
		Run("wait 2");
		Assert.Equal(HorseType.BigWhiteHorse, HorseManager.GetHorse().horseType);
		Assert.Equal(PopupType.MinigameSelection, CurrentPopup().type);

		// Swiping onto a box without a horse opens the store, and the active slot stays 1.
		Run("drag 700 400 300 400", "wait 2");	// to the unowned horse's box
		Assert.Equal(Store.IngameStoreUI.StoreState.store, Store.IngameStoreUI.state);
		Assert.Equal(1, Game.GetSaveData().activeHorseSlot);
		Run("click StoreCloseButton", "wait 4");
		// Closing the store sends the camera back to the stable overview.
		Assert.True(Cam.IsAtTarget(((Stable)Game.level).startCamera));
		Run("key Escape", "wait 2");
		Assert.Equal("_lvl_farm", Application.loadedLevelName);
	}

	[Fact]
	public void MinigameJobPlaysTwoGamesAndWaitsOutACooldown()
	{
		NewGameInStable();
		Tap("box_0", 1.5f);
		Run("wait 2", "click MinigameBrush", "click MinigameGroom", "wait 2", "click ContinueButton");
		// Four repeats of the same diagonal drag are enough here to finish one stroke game.
		string[] strokes = Enumerable.Repeat("drag 300 300 700 500", 4).ToArray();
		Run(strokes);
		// Groom was just played, so its cooldown blocks a second start and no StrokeMinigame
		// appears.
		Run("wait 2", "click MinigameGroom");
		Assert.Null(UnityEngine.Object.FindObjectOfType<StrokeMinigame>());
		Run("click MinigameWash", "wait 2", "click ContinueButton");
		Run(strokes);
		// Continue after the wash game starts a further variation, which is expected to be the
		// Water game.
		Run("wait 2", "click ContinueButton");
		Assert.Equal(MinigameType.Water, UnityEngine.Object.FindObjectOfType<StrokeMinigame>().currentVariation.minigameType);
		Run(strokes);
		Run("wait 2");
		// Three games at 10 XP each, the amount the stroke test below asserts for one game, give
		// 30.
		Assert.Equal(30, Game.GetSaveData().GetXp());
		Assert.Equal(80, HorseManager.GetHorse().energy);

		// The cooldown after a game is 60 s, so Groom starts again after waiting that long.
		Run("wait 60", "click MinigameGroom");
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<StrokeMinigame>());
	}

	// ---- farm ----

	[Fact]
	public void FarmQueuesEachMessageOnce()
	{
		Boot();
		// A fresh slot starts with the welcome message, which opens before any other queued
		// message.
		Run("click PlayButton", "click Slot1Button", "wait 2");
		HouseSelection farm = Farm();
		SaveData save = Game.GetSaveData();
		Assert.Equal(LocaManager.GetString("WELCOME_MSG"), InfoText());
		MenuController.ClosePopup();

		// Nothing else queued: the news, once per build version.
		farm.CheckMessagePopups();
		Assert.Equal(PopupType.News, CurrentPopup().type);
		MenuController.ClosePopup();

		// Gaining money queues the saddle house shop message on the next check.
		save.AddMoney(5);
		farm.CheckMessagePopups();
		Assert.Equal(LocaManager.GetString("SADDLEHOUSE_SHOP_MSG"), InfoText());
		MenuController.ClosePopup();

		// A one-horse save gets the second horse; a horse bought on the farm is added at once.
		save.horses = save.horses.Take(1).ToArray();
		farm.CheckMessagePopups();
		Assert.Equal(LocaManager.GetString("FREE_HORSE_ENABLED"), InfoText());
		Assert.True(HorseManager.HasHorse(HorseType.BigWhiteHorse));
		MenuController.ClosePopup();
		// A horse bought through the store is added at once, without another check.
		UnityPurchasing.DeliverPurchaseForTest("Pony");
		Assert.True(HorseManager.HasHorse(HorseType.PremiumPony));

		// Every message has now been shown, so the check opens nothing.
		farm.CheckMessagePopups();
		Assert.Null(CurrentPopup());
	}

	/// <summary>
	/// Three cases. An unbought ride house keeps the farm and opens the store; after MountainRide
	/// is delivered, the tap enters the ride selection. A saddle house tied to the DecoShow in-app
	/// stays on the farm, shows the locked message and opens no store, because bought is not null.
	/// </summary>
	[Theory]
	[InlineData("RideSelection", null, "_lvl_farm")]
	[InlineData("RideSelection", "MountainRide", "_lvl_rideselection")]
	[InlineData("SaddleHouse", "locked", "_lvl_farm")]
	public void FocusingAHouseEntersItOnlyWhenOwned(string house, string bought, string level)
	{
		NewGame();
		// Adding an InAppConnection to the saddle house puts it behind the DecoShow in-app.
		if (bought == "locked") EngineHost.SceneObjects.First(g => g.name == "SaddleHouseHouse").AddComponent<InAppConnection>().inAppType = InAppType.DecoShow;
		else if (bought != null) UnityPurchasing.DeliverPurchaseForTest(bought);

		Tap(house + "Building");
		Run("wait 2");

		Assert.Equal(level, Application.loadedLevelName);
		if (bought == "locked") Assert.Equal(LocaManager.GetString("SADDLEHOUSE_LOCKED"), CurrentPopup().GetComponentInChildren<UITextField>().text);
		Assert.Equal(bought == null && level == "_lvl_farm", Store.IngameStoreUI.state == Store.IngameStoreUI.StoreState.store);
	}

	[Fact]
	public void HouseClicksHideWhileTheStoreIsOpen()
	{
		NewGame();
		HouseSelection farm = Farm();
		Run("frames 2");
		Assert.All(farm.houses, h => Assert.True(h.gameObject.activeSelf));

		Store.IngameStoreUI.Show();
		Run("frames 2");
		Assert.All(farm.houses, h => Assert.False(h.gameObject.activeSelf));

		// The wait after closing the store gives the houses time to show again.
		Run("click StoreCloseButton", "wait 2.5");
		Assert.All(farm.houses, h => Assert.True(h.gameObject.activeSelf));
	}

	[Fact]
	public void CameraIsAtAHouseOnlyOnceItArrivedThere()
	{
		NewGame();
		HouseSelection farm = Farm();
		CameraTarget rides = farm.houses.First(h => h.name == "RideSelectionHouse").GetComponent<CameraTarget>();
		CameraTarget stable = farm.houses.First(h => h.name == "StableHouse").GetComponent<CameraTarget>();
		Cam.SetTarget(rides.gameObject);
		Run("wait 0.5");
		Assert.False(Cam.IsAtTarget(rides));
		Run("wait 1");
		Assert.True(Cam.IsAtTarget(rides));
		Assert.False(Cam.IsAtTarget(stable));
	}

	/// <summary>
	/// Easter starting 19 April 2014 covers the 19th to the 21st. The 21st counts, the 22nd is past
	/// the three days and the 18th is before the start.
	/// </summary>
	[Theory]
	[InlineData(19, 4, 2014, 21, true)]
	[InlineData(19, 4, 2014, 22, false)]
	[InlineData(19, 4, 2014, 18, false)]
	public void EasterLastsThreeDaysFromItsStart(int startDay, int month, int year, int day, bool easter)
	{
		Assert.Equal(easter, Game.EasterRange(startDay, month, year, new DateTime(year, month, day)));
	}

	[Fact]
	public void AGiftPaysItsStarsOnce()
	{
		// The private static flag forces the Christmas gift on; finally resets it, since static
		// state outlives the test.
		FieldInfo christmas = typeof(Game).GetField("DEBUG_XMAS_NOW", BindingFlags.NonPublic | BindingFlags.Static);
		christmas.SetValue(null, true);
		try
		{
			NewGame();
			SaveData save = Game.GetSaveData();
			int money = save.GetMoney();
			// Two taps on the same gift pay one star and record gift id 1 once.
			Tap("Gift");
			Tap("Gift");
			Assert.Equal(money + 1, save.GetMoney());
			Assert.Equal(new[] { 1 }, save.giftIds);
		}
		finally
		{
			christmas.SetValue(null, false);
		}
	}

	// ---- stable ----

	[Fact]
	public void StableShowsOwnedHorsesAndGhostsInOneBoxPerType()
	{
		NewGame();
		Game.LoadLevel("_lvl_stable");
		Run("frames 2");
		Assert.Equal(LocaManager.GetString("NPC_FirstVisitStable"), InfoText());

		// Eleven boxes, box_0 to box_10, are laid out, whether or not a horse is owned for them.
		Assert.Equal(11, Enumerable.Range(0, 11).Count(i => EngineHost.SceneObjects.Any(g => g.name == "box_" + i)));
		Transform owned = Find<Transform>("box_1").GetComponentInChildren<HorsePrefab>().transform;
		Transform unowned = Find<Transform>("box_2").GetComponentInChildren<HorsePrefab>().transform;
		Assert.Equal(HorseType.BigWhiteHorse, owned.GetComponent<HorsePrefab>().horseType);
		// An owned horse shows its "stable" child and an unowned one its "ghost" child; the
		// unowned box still shows its name tag.
		Assert.NotNull(owned.Find("stable"));
		Assert.Null(owned.Find("ghost"));
		Assert.Null(unowned.Find("stable"));
		Assert.NotNull(unowned.Find("ghost"));
		Assert.True(Find<Transform>("box_2").Find("barn_nametag").gameObject.activeSelf);

		// A second visit shows no first-visit message.
		MenuController.ClosePopup();
		Game.LoadLevel("_lvl_stable");
		Run("frames 2");
		Assert.Null(CurrentPopup());
	}

	[Fact]
	public void SwipesMoveAroundTheRingOfBoxes()
	{
		NewGameInStable();
		Focus("box_0");
		// Swipes left and right step between boxes and a vertical swipe returns to StartCamera. A
		// right swipe from box_0 wraps to box_10, so the boxes form a ring.
		Run("drag 700 400 300 400", "wait 1.5");
		Assert.Equal("box_1", Cam.currentTarget.name);
		Run("drag 500 200 500 600", "wait 1.5");
		Assert.Equal("StartCamera", Cam.currentTarget.name);
		Focus("box_0");
		Run("drag 300 400 700 400", "wait 1.5");
		Assert.Equal("box_10", Cam.currentTarget.name);
	}

	[Fact]
	public void DraggingTheOverviewStaysWithinTheBoxRow()
	{
		Stable stable = NewGameInStable();
		Transform view = stable.startCamera.transform;
		// The overview starts at z 0, and dragging right cannot move it below that.
		Run("drag 100 300 900 300");
		Assert.Equal(0, view.position.z);
		Run("drag 900 300 100 300");
		// An 800-pixel left drag on a 1024-pixel-wide screen moves z by 800/1024 of
		// m_CameraDragSpeed.
		Assert.Equal(800f / 1024 * stable.m_CameraDragSpeed, view.position.z, 3);
		view.position = new Vector3(view.position.x, view.position.y, 49);
		Run("drag 900 300 100 300");
		// From z 49, another left drag is capped at 10 box widths, the last of the eleven boxes.
		Assert.Equal(10 * stable.m_BoxWidth, view.position.z);
	}

	[Fact]
	public void BackWalksFromBoxToOverviewToFarmAfterTheNameTagMessage()
	{
		NewGameInStable();
		// Marking the energy message as seen leaves the name tag message as the only one Escape
		// can raise.
		Game.GetSaveData().hasSeenEnergyFullMessage = true;
		Focus("box_0");

		// The first Escape at a box shows the name tag message instead of leaving; the next one
		// returns to the overview.
		Run("key Escape");
		Assert.Equal(LocaManager.GetString("STABLE_NAMETAG_MSG"), InfoText());
		Run("click ContinueButton", "key Escape", "wait 1.5");
		Assert.Equal("StartCamera", Cam.currentTarget.name);
		Assert.Null(CurrentPopup());

		Run("key Escape", "frames 2");
		Assert.Equal("_lvl_farm", Application.loadedLevelName);
		Assert.True(Game.GetSaveData().hasSeenStableNameTagMessage);
	}

	[Fact]
	public void HorseManagerKeepsOneHorsePerTypeAndTheActiveSlot()
	{
		NewGame();
		// A new game already owns the brown and white horses, so adding the brown horse again
		// creates no duplicate, and the pony is appended.
		HorseManager.AddHorse(HorseType.BigBrownHorse);
		HorseManager.AddHorse(HorseType.PremiumPony);
		Assert.Equal(new[] { HorseType.BigBrownHorse, HorseType.BigWhiteHorse, HorseType.PremiumPony }, Game.GetSaveData().horses.Select(h => h.horseType));

		HorseManager.SelectHorseByType(HorseType.PremiumPony);
		// Selecting a type the save does not own leaves the pony selected.
		HorseManager.SelectHorseByType(HorseType.Unicorn);
		Assert.Equal(HorseType.PremiumPony, HorseManager.GetHorse().horseType);
	}

	// ---- minigames ----

	[Theory]
	[InlineData(MinigameType.Brush, 39, 0f, ButtonState.Disabled, false)]
	[InlineData(MinigameType.Brush, 40, 0f, ButtonState.Idle, false)]
	[InlineData(MinigameType.Groom, 0, 30f, ButtonState.Disabled, true)]
	public void MinigameButtonWaitsForXpAndCooldown(MinigameType type, int xp, float cooldown, ButtonState state, bool bar)
	{
		// Brush needs 40 XP, so 39 keeps it disabled and 40 makes it idle. A 30 s Groom cooldown
		// disables the button and shows its bar.
		NewGameInStable();
		Game.GetSaveData().m_xp = xp;
		MinigameInfo.GetMinigameInfo(type, HorseManager.GetHorse()).cooldownSeconds = cooldown;
		Focus("box_0");

		GameObject button = Find<UIButton>("Minigame" + type).gameObject;
		Assert.Equal(state, button.GetComponent<UIButton>().GetState());
		UIProgressBar cooldownBar = button.GetComponentInChildren<UIProgressBar>(true);
		Assert.Equal(bar, cooldownBar.gameObject.activeSelf);
		// Focus waits 1.5 s, during which the cooldown counts down, so the bar shows the remaining
		// part of the 60 s cooldown: (30 - 1.5) / 60 = 0.475.
		if (bar) Assert.Equal((cooldown - 1.5f) / 60f, cooldownBar.fill, 0.01f);
	}

	[Fact]
	public void CooldownsCountDownEachFrameToZero()
	{
		NewGame();
		MinigameInfo info = MinigameInfo.GetMinigameInfo(MinigameType.Groom, HorseManager.GetHorse());
		// A 1 s cooldown reads 0.5 after half a second and stops at 0 rather than going negative.
		info.cooldownSeconds = 1;
		Run("wait 0.5");
		Assert.Equal(0.5f, info.cooldownSeconds, 1);
		Run("wait 1");
		Assert.Equal(0f, info.cooldownSeconds);
	}

	[Fact]
	public void StrokingFillsByDistanceAndPaysOnceAtTheEnd()
	{
		NewGameInStable();
		SaveData save = Game.GetSaveData();
		Horse horse = HorseManager.GetHorse();
		// Starting at 95 energy, the game's reward takes the horse to MAX_ENERGY.
		horse.energy = 95;
		Focus("box_0");
		Run("click MinigameGroom", "wait 1.5", "click ContinueButton");

		StrokeMinigame game = UnityEngine.Object.FindObjectOfType<StrokeMinigame>();
		Run("drag 300 300 700 500");
		// The first drag moves (400/1024, 200/768) of the screen, about (0.391, 0.260), a length
		// near 0.469. The bar holds that length divided by maxStroke.
		Assert.Equal(new Vector2(400f / 1024, 200f / 768).magnitude / game.currentVariation.maxStroke, game.progressBar.fill, 3);
		Run("drag 300 300 700 500", "drag 300 300 700 500", "drag 300 300 700 500", "drag 300 300 700 500");

		// The finished game pays 10 XP once and shows the riding hall hint. It counts the play per
		// horse and in the achievements, starts a 60 s cooldown and removes the game object.
		Assert.Equal(10, save.GetXp());
		Assert.Equal(Horse.MAX_ENERGY, horse.energy);
		Assert.Equal(LocaManager.GetString("NPC_Start_RidingHall"), InfoText());
		MinigameInfo info = MinigameInfo.GetMinigameInfo(MinigameType.Groom, horse);
		Assert.Equal(1, info.numPlayed);
		Assert.Equal(1, save.achievementData.strokeGameCounts[(int)MinigameType.Groom]);
		Assert.Equal(60f, info.cooldownSeconds, 0);
		Assert.Null(UnityEngine.Object.FindObjectOfType<StrokeMinigame>());
	}
}
