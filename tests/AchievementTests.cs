/*
 * Checks the achievement rules against save data, and the queue that turns met achievements into
 * completed ones. Most tests build a fresh engine through Save, which loads an empty save game
 * with English texts and creates an AchievementSystem object. Add then puts each achievement under
 * that object, and the test sets counters in the SaveData and asks IsFulfilled. The queue tests
 * call UpdateAchievements and step EngineHost.Frame to see when pendingIds becomes
 * completedAchievements. The last two tests start a game through TestHost instead and drive the
 * achievement popup with Run commands.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Host;
using Xunit;
using static TestHost;

public class AchievementTests
{
	/// <summary>
	/// Set by Save, or from AchievementSystem.GetInstance in the popup tests, and used by Add as
	/// the parent of every new achievement; it is static, so a test must call Save before Add.
	/// </summary>
	static AchievementSystem system;

	/// <summary>A save game loaded through the save helper, English texts and an empty
	/// AchievementSystem the achievements go under.</summary>
	static SaveData Save()
	{
		EngineHost.Reset();
		// A new temporary folder on every call, so files written under the data path, such as
		// PlayerPrefs.txt, never carry over from another test.
		EngineHost.DataPath = Directory.CreateTempSubdirectory("achievements").FullName;
		GameObject go = new GameObject("Game");
		// The object stays inactive while the components are added, so supportedLocales is already
		// set when it is activated below.
		go.SetActive(false);
		go.AddComponent<SaveGameHelper>();
		go.AddComponent<LocaManager>().supportedLocales = new[] { "en" };
		go.SetActive(true);
		system = new GameObject("AchievementSystem").AddComponent<AchievementSystem>();
		return Load("a.xml");
	}

	static SaveData Load(string file)
	{
		// A brand-new SaveData is written before loading, so each call starts from default values
		// even for a file name used before, and the migration then runs as after a real load.
		SaveGameManager.WriteSaveGame(new SaveData(), file);
		SaveGameHelper.LoadSaveGame(file);
		Game.GetSaveData().SavegameMigration();
		return Game.GetSaveData();
	}

	static T Add<T>(int id = 1) where T : Achievement
	{
		T a = new GameObject(typeof(T).Name).AddComponent<T>();
		// The achievement goes under the AchievementSystem object made by Save; id defaults to 1,
		// so a test with several achievements passes distinct ids.
		a.transform.parent = system.transform;
		a.id = id;
		return a;
	}

	static RidingChallengeInfo Played(int id, int numPlayed, int completed, int failed)
	{
		// numPlayed is set apart from the best run, so a challenge can have a good best result yet
		// count as never played when numPlayed is 0.
		return new RidingChallengeInfo { id = id, numPlayed = numPlayed, best = new RidingResult { gatesCompleted = completed, gatesFailed = failed } };
	}

	static void Challenge(int id, ChallengeGroup group)
	{
		// Made inside EngineHost.PrefabScope and registered as the resource
		// challenges/Challenge<id> before the test calls RidingHall.FindChallenges.
		using (EngineHost.PrefabScope())
		{
			GateChallenge c = new GameObject("Challenge" + id).AddComponent<GateChallenge>();
			c.id = id;
			c.challengeGroup = group;
			EngineHost.RegisterResource("challenges/" + c.name, c.gameObject);
		}
	}

	[Fact]
	public void RideStarsCountsPlayedChallengesWhoseBestRunHasTheStars()
	{
		SaveData data = Save();
		RideStarsAchievement a = Add<RideStarsAchievement>();
		a.numStars = 3;
		a.challengeCount = 2;
		// 3 stars, 3 stars but never played, 1 star
		data.riding = new[] { Played(0, 1, 4, 0), Played(1, 0, 4, 0), Played(2, 1, 1, 2) };
		// With challengeCount 2 only challenge 0 qualifies at first, so the check fails; setting
		// challenge 1's numPlayed to 1 makes two and it passes.
		Assert.False(a.IsFulfilled());
		data.riding[1].numPlayed = 1;
		Assert.True(a.IsFulfilled());
	}

	[Fact]
	public void CompleteChallengeGroupCountsOnlyChallengesOfItsGroup()
	{
		SaveData data = Save();
		Challenge(0, ChallengeGroup.Outdoor);
		Challenge(1, ChallengeGroup.Ridinghall);
		RidingHall.FindChallenges();
		CompleteChallengeGroupAchievement a = Add<CompleteChallengeGroupAchievement>();
		a.challengeGroup = ChallengeGroup.Outdoor;
		a.numStars = 1;
		a.challengeCount = 1;
		data.riding = new[] { Played(1, 1, 4, 0) };
		// Challenge 1 has three stars but belongs to Ridinghall, so no Outdoor challenge counts;
		// the one-star Outdoor run of challenge 0 (1 completed, 3 failed) then meets numStars 1.
		Assert.False(a.IsFulfilled());
		data.riding = new[] { Played(1, 1, 4, 0), Played(0, 1, 1, 3) };
		Assert.True(a.IsFulfilled());
	}

	[Fact]
	public void RideCorrectGatesReadsTheHorsesOrThePonysCounter()
	{
		SaveData data = Save();
		RideCorrectGatesAchievement horse = Add<RideCorrectGatesAchievement>(1);
		RideCorrectGatesAchievement pony = Add<RideCorrectGatesAchievement>(2);
		horse.numGates = pony.numGates = 20;
		pony.pony = true;
		// The threshold is met at equality: 19 fails and 20 passes for the horse, while the pony
		// achievement reads a counter the test leaves at zero.
		data.achievementData.numCorrectGates = 19;
		Assert.False(horse.IsFulfilled());
		data.achievementData.numCorrectGates = 20;
		Assert.True(horse.IsFulfilled());
		Assert.False(pony.IsFulfilled());
	}

	[Fact]
	public void RideCountNeedsChallengeCountChallengesPlayedRideCountTimesEach()
	{
		SaveData data = Save();
		RideCountAchievement a = Add<RideCountAchievement>();
		a.rideCount = 10;
		a.challengeCount = 2;
		data.riding = new[] { Played(0, 10, 1, 0), Played(1, 9, 1, 0), Played(2, 0, 0, 0) };
		// Challenge 0 reaches 10 plays and challenge 1 only 9, giving one of the two needed;
		// raising challenge 1 to 12 shows that more plays than rideCount also count.
		Assert.False(a.IsFulfilled());
		data.riding[1].numPlayed = 12;
		Assert.True(a.IsFulfilled());
	}

	[Fact]
	public void MinigameCountAddsUpTheListedTypesOfTheHorseOrThePony()
	{
		SaveData data = Save();
		MinigameCountAchievement horse = Add<MinigameCountAchievement>(1);
		MinigameCountAchievement pony = Add<MinigameCountAchievement>(2);
		horse.minigameTypes = pony.minigameTypes = new[] { MinigameType.Groom, MinigameType.Brush };
		pony.pony = true;
		data.achievementData.strokeGameCounts[(int)MinigameType.Groom] = 2;
		data.achievementData.strokeGameCounts[(int)MinigameType.Brush] = 1;
		data.achievementData.strokeGameCounts[(int)MinigameType.Wash] = 5;
		horse.playCount = pony.playCount = 3;
		// Groom 2 plus Brush 1 gives 3, equal to playCount, while the 5 Wash plays are ignored
		// because Wash is not listed; the pony's counts stay at zero, and 4 is one more than the
		// horse's sum.
		Assert.True(horse.IsFulfilled());
		Assert.False(pony.IsFulfilled());
		horse.playCount = 4;
		Assert.False(horse.IsFulfilled());
	}

	[Fact]
	public void CollectMoneyClickScreenAndBuyPimpItemReadTheirCounters()
	{
		SaveData data = Save();
		CollectMoneyAchievement money = Add<CollectMoneyAchievement>(1);
		money.numCollected = 5;
		ClickScreenAchievement clicks = Add<ClickScreenAchievement>(2);
		clicks.numClicks = 2;
		BuyPimpItemAchievement lamp = Add<BuyPimpItemAchievement>(3);
		lamp.decoId = 17;
		data.achievementData.numCollectedCoins = 4;
		data.achievementData.numClickedAchievementButton = 1;
		data.purchasedDecoIds = new[] { 3, 16 };
		// Each counter sits one below its threshold and decoId 17 is not among the purchases, so
		// all three fail; raising each to the threshold and buying 17 makes all three pass.
		Assert.False(money.IsFulfilled() || clicks.IsFulfilled() || lamp.IsFulfilled());
		data.achievementData.numCollectedCoins = 5;
		data.achievementData.numClickedAchievementButton = 2;
		data.purchasedDecoIds = new[] { 3, 17 };
		Assert.True(money.IsFulfilled() && clicks.IsFulfilled() && lamp.IsFulfilled());
	}

	[Fact]
	public void NamesAndDescriptionsComeFromTheLocaWithTheCountFilledIn()
	{
		Save();
		RideCountAchievement rides = Add<RideCountAchievement>(1);
		rides.rideCount = 10;
		rides.challengeCount = 3;
		rides.pony = true;
		BuyPimpItemAchievement lamp = Add<BuyPimpItemAchievement>(2);
		lamp.locaId = "AC_LAMP";
		CollectMoneyAchievement money = Add<CollectMoneyAchievement>(3);
		money.numCollected = 5;
		system.GetAchievements();
		// The name id is built from rideCount and the pony flag (10 and true give
		// AC_RIDE_10_PONY), the description fills in challengeCount 3 and rideCount 10, and the
		// lamp uses the locaId it was given.
		Assert.Equal("AC_RIDE_10_PONY", rides.nameLocaId);
		Assert.Equal("Ride 3 challenges 10 times each with the pony.", rides.GetDescription());
		Assert.Equal("Buy the lamp in the saddle house.", lamp.GetDescription());
		Assert.Equal("Collect 5 horseshoes while riding.", money.GetDescription());
	}

	[Fact]
	public void AMetAchievementIsQueuedOnceAndCompletedWhenTheQueueIsTaken()
	{
		SaveData data = Save();
		ClickScreenAchievement clicks = Add<ClickScreenAchievement>(7);
		clicks.numClicks = 1;
		Add<CollectMoneyAchievement>(8).numCollected = 5;
		system.UpdateAchievements();
		Assert.Empty(system.pendingIds);

		data.achievementData.numClickedAchievementButton = 1;
		system.UpdateAchievements();
		// Updating twice while the click count stays met still queues id 7 only once, and the
		// unmet money achievement 8 is never queued.
		system.UpdateAchievements();
		Assert.Equal(new[] { 7 }, system.pendingIds);
		// While the queue is not empty a frame does not write it to the save, though IsCompleted
		// already reports the queued id as completed.
		EngineHost.Frame();
		Assert.Empty(data.achievementData.completedAchievements);
		Assert.True(system.IsCompleted(7));

		// Once the queue is cleared, the next frame records 7 in completedAchievements, and a
		// further update does not queue an achievement already completed.
		system.pendingIds.Clear();
		EngineHost.Frame();
		Assert.Equal(new[] { 7 }, data.achievementData.completedAchievements);
		system.UpdateAchievements();
		Assert.Empty(system.pendingIds);
	}

	[Fact]
	public void LoadingAnotherSaveDropsTheQueueAndWhatWasMetInTheLastOne()
	{
		SaveData first = Save();
		Add<ClickScreenAchievement>(7).numClicks = 1;
		first.achievementData.numClickedAchievementButton = 1;
		system.UpdateAchievements();

		// Loading b.xml replaces the save while 7 sits queued from the first one; afterwards
		// neither save records it, and the new save's zero click count queues nothing.
		SaveData second = Load("b.xml");
		system.UpdateAchievements();
		Assert.Empty(system.pendingIds);
		Assert.False(system.IsCompleted(7));
		EngineHost.Frame();
		Assert.Empty(first.achievementData.completedAchievements);
		Assert.Empty(second.achievementData.completedAchievements);
	}

	static AchievementElement Element(string name)
	{
		// Single throws unless exactly one element shows that name, so a missing or duplicate
		// entry fails the test.
		return Object.FindObjectsOfType<AchievementElement>().Single(e => e.nameText.text == name);
	}

	[Fact]
	public void TheAchievementButtonListsAchievementsAndAMetOneCompletesOnLoad()
	{
		NewGame();
		Run("click AchievementButton", "wait 1");
		Assert.Equal(PopupType.Achievements, Commands.OpenPopup());
		// One element is listed per achievement; opening the popup once already fulfils Curious,
		// while Treasure hunter stays Default.
		Assert.Equal(AchievementSystem.GetInstance().GetAchievements().Length, Object.FindObjectsOfType<AchievementElement>().Length);
		Assert.Equal("Open the achievements 1 times.", Element("Curious").descriptionText.text);
		Assert.Equal(AchievementState.Fulfilled, Element("Curious").state);
		Assert.Equal(AchievementState.Default, Element("Treasure hunter").state);

		// Back to the home screen and into save slot 1: after the load the met achievement is
		// Completed, the queue is empty and no InfoText popup is open.
		Run("click CloseButton", "frames 1", "click HomeButton", "wait 2", "click PlayButton", "wait 1", "click Slot1Button", "wait 3");
		Assert.NotEqual(PopupType.InfoText, Commands.OpenPopup());	// no notice after loading
		Assert.Empty(AchievementSystem.GetInstance().pendingIds);
		Run("click AchievementButton", "wait 1");
		Assert.Equal(AchievementState.Completed, Element("Curious").state);
	}

	[Fact]
	public void TheFirstAchievementIsShownWithTheTutorialTextLaterOnesWithTheNotice()
	{
		NewGame();
		SaveData data = Game.GetSaveData();
		system = AchievementSystem.GetInstance();
		// With nothing met yet, no popup is opened.
		InfoTextPopup.ShowAchievementsIfRequired();
		Assert.Equal(PopupType.None, Commands.OpenPopup());

		data.achievementData.numClickedAchievementButton = 1;
		system.UpdateAchievements();
		// The first met achievement, Curious from one click, brings the tutorial text; two frames
		// run before the popup is checked.
		InfoTextPopup.ShowAchievementsIfRequired();
		Run("frames 2");
		Assert.Equal(LocaManager.GetString("ACHIEVEMENT_TUTORIAL"), Object.FindObjectOfType<InfoTextPopup>().text.text);
		Assert.NotNull(Element("Curious"));

		Run("click ContinueButton");
		// After the popup is closed, meeting the coin target brings the notify text instead, and
		// both achievements end up in completedAchievements.
		data.achievementData.numCollectedCoins = 5;
		system.UpdateAchievements();
		InfoTextPopup.ShowAchievementsIfRequired();
		Run("frames 2");
		Assert.Equal(LocaManager.GetString("ACHIEVEMENT_NOTIFY"), Object.FindObjectOfType<InfoTextPopup>().text.text);
		Assert.NotNull(Element("Treasure hunter"));
		Assert.Equal(2, data.achievementData.completedAchievements.Length);
	}
}
