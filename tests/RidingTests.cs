/*
 * Tests the riding challenges through scripted input against a new game. ToOverview enters the
 * riding hall up to the challenge overview, and StartFirst starts its first challenge. Ride then
 * moves the horse by setting its z position to each gate in turn: 15, then 31 for the jump, 36 for
 * the landing zone and 45 to finish. Assertions read the current horse's saved challenge info,
 * energy, XP, money and the open popup from Commands.OpenPopup. The last tests cover the outdoor
 * selection icons, the camera switch and the HUD.
 */
using System.Linq;
using Host;
using UnityEngine;
using Xunit;
using static TestHost;

public class RidingTests
{
	/// <summary>New game, into the riding hall, past its first-visit text to the challenge overview.</summary>
	static void ToOverview()
	{
		NewGame();
		Tap("RidingHallBuilding");
		Run("wait 4", "click ContinueButton", "wait 1");
	}

	/// <summary>
	/// The current horse's record for the challenge id; every finished ride raises numPlayed and
	/// sets last, and sometimes best.
	/// </summary>
	static RidingChallengeInfo Info(int id) { return Game.GetSaveData().GetChallengeInfoForCurrentHorse(id); }

	/// <summary>Starts the overview's first challenge (closing its tutorial text if shown); the horse
	/// stands at the first gate, which it has passed.</summary>
	static RidingHorse StartFirst()
	{
		Run("click 0ChallengeSlot(Clone)", "wait 1");
		// The tutorial text appears only on the first start, so the check lets StartFirst be
		// called again for repeated rides.
		if (Commands.OpenPopup() == PopupType.InfoText) Run("click ContinueButton", "frames 2");
		return UnityEngine.Object.FindObjectOfType<RidingHorse>();
	}

	/// <summary>
	/// Gates lie along z at x 0, so the position alone decides which gate box or landing zone the
	/// horse is in.
	/// </summary>
	static void Put(RidingHorse horse, float z) { horse.transform.position = new Vector3(0, 0, z); }

	/// <summary>Rides the first challenge at a walk by placing the horse at each gate, with or
	/// without the jump, waiting pause seconds at the second gate; back at the overview after.</summary>
	static void Ride(bool jump, float pause)
	{
		RidingHorse horse = StartFirst();
		Run("key UpArrow");
		Put(horse, 15);
		// The horse stands in the first gate's box for pause seconds, and that time goes straight
		// into the lap time. Ride(true, 3) is slower than Ride(true, 2) only because of this.
		Run("wait " + pause);
		Put(horse, 31);
		// Two frames at 31 make the jump gate current and its jump button idle before Space is
		// pressed. Without a jump, one frame is still run, so that the step does not depend on the
		// jump.
		Run("frames 2", jump ? "key Space" : "frames 1");
		Put(horse, 36);
		Run("wait 1.5");
		Put(horse, 45);
		Run("wait 2");
		// Two seconds after the horse is placed at 45, the ride must have ended with the results
		// popup.
		Assert.Equal(PopupType.ChallengeResults, Commands.OpenPopup());
		Run("click ContinueButton", "wait 1");
	}

	[Fact]
	public void RideAChallengeWithTypedKeysToItsResults()
	{
		ToOverview();
		ChallengeSlot[] slots = UnityEngine.Object.FindObjectsOfType<ChallengeSlot>();
		// The second challenge stays disabled until the first is completed; line after results
		// checks it becomes idle.
		Assert.Equal(2, slots.Length);
		Assert.Equal(ButtonState.Disabled, slots.Single(s => s.index == 1).GetComponent<UIButton>().GetState());
		Assert.True(slots.Single(s => s.index == 0).energyGood.gameObject.activeInHierarchy);

		StartFirst();
		Assert.Equal(50, HorseManager.GetHorse().energy);
		Run("key UpArrow");
		// The challenge's cost of 10 energy comes off when the horse first starts moving, not when
		// the slot is clicked.
		Assert.Equal(40, HorseManager.GetHorse().energy);
		Run("key UpArrow", "wait 7.5", "key Space", "wait 8");	// trot, jump at the third gate

		Assert.Equal(PopupType.ChallengeResults, Commands.OpenPopup());
		RidingChallengeInfo info = Info(0);
		Assert.Equal(1, info.numPlayed);
		Assert.Equal(new[] { 4, 0 }, new[] { info.best.gatesCompleted, info.best.gatesFailed });
		Assert.Equal(40, Game.GetSaveData().GetXp());	// medal: 4 x 10
		// Two coins from the course and one for reaching the next level, as the comment states.
		Assert.Equal(3, Game.GetSaveData().GetMoney());	// two coins and a coin for the level
		Assert.True(Game.GetSaveData().IsChallengeUnlocked(RidingHall.GetChallenge(1)));
		ChallengeSlot result = UnityEngine.Object.FindObjectOfType<ChallengeSlot>();
		// All three stars and the medal show for a run with 4 gates and none failed.
		Assert.All(new[] { "star1", "star2", "star3" }, s => Assert.True(result.transform.Find(s).gameObject.activeInHierarchy));
		Assert.True(result.medal.gameObject.activeInHierarchy);

		Run("click ContinueButton", "wait 1");
		Assert.Equal(PopupType.ChallengeOverview, Commands.OpenPopup());
		Assert.Null(UnityEngine.Object.FindObjectOfType<RidingHorse>());
		Assert.Equal(ButtonState.Idle, UnityEngine.Object.FindObjectsOfType<ChallengeSlot>().Single(s => s.index == 1).GetComponent<UIButton>().GetState());
	}

	[Theory]
	[InlineData(WalkType.All, 0f, true)]
	[InlineData(WalkType.Gallop, 0f, false)]	// the horse stands still
	[InlineData(WalkType.All, 180f, false)]
	public void AGatePassesInItsBoxWithAnAllowedGaitAndHeadingElseFailsOnLeaving(WalkType allowed, float heading, bool passes)
	{
		ToOverview();
		RidingHorse horse = StartFirst();
		GateChallenge challenge = UnityEngine.Object.FindObjectOfType<GateChallenge>();
		Gate gate = challenge.GetCurrentGate();
		gate.allowedWalkTypes = new[] { allowed };
		horse.SetRotation(Quaternion.Euler(0, heading, 0));
		Put(horse, 15);
		Run("frames 2");
		// A failure is not recorded while the horse is still inside the box; it is recorded only
		// on leaving at z 25. In every case the challenge then moves on to the next gate.
		Assert.Equal(passes, gate.passedCorrectly);
		Assert.False(gate.passedWrong);
		Put(horse, 25);
		Run("frames 2");
		Assert.Equal(!passes, gate.passedWrong);
		Assert.NotSame(gate, challenge.GetCurrentGate());
	}

	[Theory]
	[InlineData(true, 36f, true)]
	[InlineData(true, 31f, false)]	// lands short of the zone
	[InlineData(false, 36f, false)]	// reaches the zone without a jump
	public void AJumpGateNeedsAJumpThatLandsInItsZone(bool jump, float landing, bool passes)
	{
		ToOverview();
		RidingHorse horse = StartFirst();
		// Placing the horse at 15 passes the first gate, so the jump gate becomes current.
		Put(horse, 15);
		Run("frames 2");
		JumpGate gate = (JumpGate)UnityEngine.Object.FindObjectOfType<GateChallenge>().GetCurrentGate();
		Put(horse, 31);
		Run("frames 2");
		// The jump button turns idle in front of the jump gate, so Space can start a jump.
		Assert.Equal(ButtonState.Idle, horse.jumpButton.GetState());
		if (jump) Run("key Space");
		Assert.Equal(jump, horse.IsJumping());
		Put(horse, landing);
		Run("wait 1.2");
		Assert.Equal(passes, gate.passedCorrectly);
		Assert.Equal(!passes, gate.passedWrong);
	}

	[Fact]
	public void AFailedGateCostsTwoSecondsAndOnlyMoreGatesOrLessTimeReplaceTheBest()
	{
		ToOverview();
		// Ride(true, 2) gives 4 completed and 0 failed, and its lap time is the reference for the
		// later rides.
		Ride(true, 2);
		RidingResult first = Info(0).best;
		float time = first.laptime;

		// With the same pause, skipping the jump fails one gate and the lap time comes out about 2
		// s longer, which is the penalty. Best stays 4/0, because 3 completed gates do not beat 4.
		Ride(false, 2);		// one gate fewer: last run only
		Assert.Equal(new[] { 3, 1 }, new[] { Info(0).last.gatesCompleted, Info(0).last.gatesFailed });
		Assert.InRange(Info(0).last.laptime - time, 1.99f, 2.01f);
		Assert.Equal(new[] { 4, 0 }, new[] { Info(0).best.gatesCompleted, Info(0).best.gatesFailed });

		// With the same 4 gates, a one-second-longer pause leaves best unchanged, and a
		// one-second-shorter pause replaces it.
		Ride(true, 3);		// slower
		Assert.Equal(time, Info(0).best.laptime);
		Ride(true, 1);		// faster
		Assert.Equal(Info(0).last.laptime, Info(0).best.laptime);
		Assert.True(Info(0).best.laptime < time);
		Assert.Equal(4, Info(0).numPlayed);
	}

	[Fact]
	public void TheLapClockRunsInGameTimeAndAPauseLeavesTheTurnBlendValid()
	{
		ToOverview();
		RidingHorse horse = StartFirst();
		Run("key UpArrow", "frames 1");
		// The waits are in real time, so at half speed 2 s give 1 s of game time, and the lap
		// clock reading 00:01.0 shows it counts game time.
		Time.timeScale = 0.5f;
		Run("wait 2");
		Assert.StartsWith("00:01.0", horse.timeText.text);

		// A frame at time scale 0 must not leave the left-turn animation weight NaN once time runs
		// again.
		Time.timeScale = 0;
		Run("frames 2");
		Time.timeScale = 1;
		Run("frames 2");
		Assert.False(float.IsNaN(horse.GetComponentInChildren<Animation>()[horse.runMode.animLeft].weight));
	}

	[Fact]
	public void ACourseWithOneCoinSpotKeepsItsCoin()
	{
		ToOverview();
		GateChallenge prefab = RidingHall.GetChallenge(0);
		// The prefab's coin spots are cut to one before the challenge is instantiated, and that
		// one spot must still get a coin as its child.
		prefab.coins = prefab.coins.Take(1).ToArray();
		StartFirst();
		Assert.Equal(1, UnityEngine.Object.FindObjectOfType<GateChallenge>().coins.Single().childCount);
	}

	[Fact]
	public void BackOverTheShowjumpingBannerEndsTheRide()
	{
		NewGame();
		// Challenge 1 is unlocked directly, so its slot is clickable without first completing
		// challenge 0.
		Game.GetSaveData().UnlockChallenge(1);
		Tap("RidingHallBuilding");
		Run("wait 4", "click ContinueButton", "wait 1", "click 1ChallengeSlot(Clone)", "wait 1");
		if (Commands.OpenPopup() == PopupType.InfoText) Run("click ContinueButton", "frames 2");
		// The first Escape opens the showjumping banner popup, and the second leaves the ride: the
		// horse is gone and the overview is back.
		Run("key Escape", "frames 1");
		Assert.Equal(PopupType.BannerShowjumping, Commands.OpenPopup());
		Run("key Escape", "frames 2");
		Assert.Null(UnityEngine.Object.FindObjectOfType<RidingHorse>());
		Assert.Equal(PopupType.ChallengeOverview, Commands.OpenPopup());
	}

	[Fact]
	public void AChallengeWithoutEnoughEnergyIsNotStarted()
	{
		ToOverview();
		HorseManager.GetHorse().energy = 9;	// the challenge costs 10
		Run("click 0ChallengeSlot(Clone)", "wait 1");
		Assert.Equal(PopupType.Notify, Commands.OpenPopup());
		Assert.Equal(LocaManager.GetString("LESS_ENERGY"), Game.GetMenuController().GetPopup().GetComponentInChildren<UITextField>().text);
		Assert.Null(UnityEngine.Object.FindObjectOfType<RidingHorse>());
		Run("click ContinueButton", "wait 1");
		Assert.Equal(PopupType.ChallengeOverview, Commands.OpenPopup());
		// After the refusal, the slot shows its energyBad marker.
		Assert.True(UnityEngine.Object.FindObjectsOfType<ChallengeSlot>().Single(s => s.index == 0).energyBad.gameObject.activeInHierarchy);
	}

	[Theory]
	[InlineData("Icon_outdoor", true)]
	[InlineData("Icon_outdoor2", false)]
	public void SelectionIconsOfUnownedRidesLookDisabledAndOpenTheStore(string icon, bool owned)
	{
		NewGame();
		// Only the Outdoor product is granted, so Icon_outdoor is owned and Icon_outdoor2 is not.
		UnityEngine.Object.FindObjectOfType<Game>().OnProductPurchasedWithCoins("Outdoor", false);	// test-only grant
		Tap("OutdoorBuilding");
		Run("wait 4");
		Assert.Equal("_lvl_outdoor_selection", Application.loadedLevelName);
		UIButton button = EngineHost.SceneObjects.First(g => g.name == icon).GetComponent<UIButton>();
		// An unowned icon uses its disabled texture as its idle one. Clicking it opens the in-game
		// store and keeps the selection level loaded.
		Assert.Equal(!owned, button.textureIdle == button.textureDisabled);
		Run("click " + icon, "wait 2");
		Assert.Equal(owned ? "_lvl_outdoor" : "_lvl_outdoor_selection", Application.loadedLevelName);
		Assert.Equal(owned ? Store.IngameStoreUI.StoreState.off : Store.IngameStoreUI.StoreState.store, Store.IngameStoreUI.state);
	}

	[Fact]
	public void CameraSwitchTogglesFirstPersonAndFollowViewWithTheRider()
	{
		ToOverview();
		StartFirst();
		CameraSwitch cameras = UnityEngine.Object.FindObjectOfType<CameraSwitch>();
		GameObject rider = EngineHost.SceneObjects.First(g => g.name == "rider");
		// The first click switches to view 1, where the rider is shown; the second click goes back
		// to view 0, where it is hidden.
		foreach (int view in new[] { 1, 0 })
		{
			Run("click CameraButton");
			Assert.Same(cameras.cameras[view], Camera.main);
			Assert.Equal(view == 1, rider.activeInHierarchy);
		}
	}

	[Fact]
	public void TheHudShowsProgressAndTheButtonsOfTheLocation()
	{
		NewGame();
		IngameUI hud = UnityEngine.Object.FindObjectOfType<IngameUI>();
		Assert.True(hud.roundButtons.gameObject.activeInHierarchy && hud.farmStoreButton.gameObject.activeInHierarchy);
		Assert.False(hud.backToFarmButton.gameObject.activeInHierarchy || hud.hackCloseButton.gameObject.activeInHierarchy);
		Assert.False(hud.rewardedVideoButton.gameObject.activeInHierarchy);	// the ad wrapper reports none
		// The new game's energy of 50 fills half the bar.
		Assert.Equal(0.5f, hud.energyBar.fill);
		// A loss does not flash the bar; the gain two frames later does.
		HorseManager.GetHorse().energy -= 10;
		Run("frames 1");
		Assert.False(hud.energyBarAni.GetComponent<UITexture>().enabled);
		HorseManager.GetHorse().energy += 10;
		Run("frames 1");
		Assert.True(hud.energyBarAni.GetComponent<UITexture>().enabled);	// a gain flashes the bar

		Game.GetSaveData().AddXp(120);	// level 3 (90 to 160 XP) and a coin for it
		Run("wait 0.3");
		Assert.Equal("3", hud.txtLevel.text);
		// 120 XP lies 30 XP into level 3, which spans 90 to 160, so the bar is 30 of 70 full.
		Assert.Equal(30f / 70f, hud.xpBar.fill, 4);
		Assert.Equal("1", hud.txtMoney.text);
		// Within 0.3 s the pending particles are done and both icons start blinking; they are back
		// on for good after 4 s.
		Assert.False(Game.pendingXPParticle || Game.pendingMoneyParticle);
		Assert.False(hud.xpIcon.enabled || hud.moneyIcon.enabled);	// blinking
		Run("wait 4");
		Assert.True(hud.xpIcon.enabled && hud.moneyIcon.enabled);

		Tap("RidingHallBuilding");
		Run("wait 4");
		// The hall shows only the close button, and the bars come back once the overview opens.
		Assert.True(hud.hackCloseButton.gameObject.activeInHierarchy);
		Assert.False(hud.roundButtons.gameObject.activeInHierarchy || hud.backToFarmButton.gameObject.activeInHierarchy);
		Assert.False(hud.energyBar.gameObject.activeInHierarchy);	// the hall hides the bars ...
		Run("click ContinueButton", "wait 1");
		Assert.True(hud.energyBar.gameObject.activeInHierarchy);	// ... but not with the challenge overview
	}
}
