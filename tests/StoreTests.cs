/*
 * Tests of the in-game store, run through the TestHost helpers. One test scripts a run from a new
 * game through the stable's store, and the others call IngameStore directly after a fresh Boot.
 * Each test boots its own data folder, so any earlier state comes only from PlayerPrefs written in
 * a setup callback or from a folder passed back into Boot. ListedEntries reads the store as the
 * player sees it.
 */
using System;
using System.Linq;
using Store;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using static TestHost;

public class StoreTests
{
	static string[] ListedEntries()
	{
		// Inactive objects and entries with no id are skipped, so the array holds only shown
		// entries, in the order of EngineHost.SceneObjects.
		return EngineHost.SceneObjects.Where(g => g.activeSelf).Select(g => g.GetComponent<IngameStoreEntry>()).Where(e => e != null && e.id != null).Select(e => e.id).ToArray();
	}

	[Fact]
	public void StoreJobFromTheStartProgram()
	{
		string data = NewGame();
		// Coins go 100, then 70 after the Pony, then 30 after the Appaloosa.
		Game.GetSaveData().SetMoney(100);
		// Tap the stable on the farm, close its welcome, open the store from the stable.
		Run("drag 180 383 180 383", "wait 4", "click ContinueButton", "wait 1", "click StableStoreButton", "wait 2");
		Assert.Equal(IngameStoreUI.StoreState.store, IngameStoreUI.state);
		Assert.True(Game.storeVisible);
		Assert.Equal("Pony", ListedEntries()[0]);
		Run("click TabDeco");
		Assert.Equal(new[] { "DecoShow", "DecoWestern", "DecoDressage" }, ListedEntries());

		// Real money: the billing stand-in refuses it.
		IngameStoreUI.Show("DiscountBundle");
		Run("click BuyButton", "frames 2");
		// Two frames after the refused money purchase, the busy flag is already cleared again.
		Assert.False(IngameStore.busy);
		Assert.False(IngameStore.IsPurchased("DiscountBundle"));

		// Horseshoes: the first unbought horse is selected; bought, it moves into its box.
		Run("click TabHorses", "click BuyCoinsButton", "wait 1");
		Assert.True(IngameStore.IsPurchased("Pony"));
		Assert.True(HorseManager.HasHorse(HorseType.PremiumPony));
		Assert.Equal(70, Game.GetSaveData().GetMoney());
		// The bought Pony now sorts last instead of first.
		Assert.Equal("Pony", ListedEntries().Last());
		Assert.DoesNotContain("DiscountBundle", ListedEntries());
		Run("click EntryButton", "click BuyCoinsButton", "click EntryButton", "click BuyCoinsButton");
		Assert.True(IngameStore.IsPurchased("Appaloosa"));
		Assert.False(IngameStore.IsPurchased("ShireHorse"));
		Assert.Equal(30, Game.GetSaveData().GetMoney());

		// Reopened while closing: still visible once the close delay has passed.
		Run("click StoreCloseButton", "frames 2");
		// Show is called two frames into the close delay, and the store is still visible after
		// waiting two seconds.
		IngameStoreUI.Show();
		Run("wait 2");
		Assert.True(Game.storeVisible);

		Run("click StoreCloseButton", "wait 2");
		Assert.Equal(IngameStoreUI.StoreState.off, IngameStoreUI.state);
		Assert.False(Game.storeVisible);

		// Restart: the purchases are kept and reported to the game again.
		Boot(data);
		Assert.True(IngameStore.IsPurchased("Pony"));
		Assert.True(Game.IsProductAvailable(InAppType.Appaloosa));
		Assert.False(Game.IsProductAvailable(InAppType.ShireHorse));
		// Coins are checked only after slot 1 is loaded, since the money lives in the slot's save
		// data.
		Run("click PlayButton", "frames 3", "click Slot1Button", "frames 3");
		Assert.Equal(30, Game.GetSaveData().GetMoney());
	}

	[Fact]
	public void CoinPurchaseNeedsEnoughCoinsThenUnlocksPaysAndSaves()
	{
		Boot();
		Game.GetSaveData().SetMoney(25);
		// 25 coins is less than the Pony's cost of 30, so the purchase is refused and nothing is
		// charged.
		Assert.False(IngameStore.OnBuy("Pony", true));
		Assert.False(IngameStore.IsPurchased("Pony"));
		Assert.Equal(25, Game.GetSaveData().GetMoney());

		Game.GetSaveData().SetMoney(100);
		Assert.True(IngameStore.OnBuy("Pony", true));
		Assert.True(IngameStore.IsPurchased("Pony"));
		Assert.True(Game.IsProductAvailable(InAppType.Pony));
		Assert.Equal(70, Game.GetSaveData().GetMoney());
		// The saved string holds the remaining coins, then each owned id followed by 1.
		Assert.Equal("70;Pony;1;", PlayerPrefs.GetString(IngameStore.savekeyNew));
		// An item that is already owned cannot be bought again.
		Assert.False(IngameStore.OnBuy("Pony", true));
	}

	[Fact]
	public void BundleHidesOnceItsContentIsBought()
	{
		Boot();
		int before = IngameStore.numItemsAvailable;
		Assert.Equal(IapState.available, IngameStore.GetItem("DiscountBundle").state);
		Game.GetSaveData().SetMoney(100);
		IngameStore.OnBuy("Appaloosa", true);
		Assert.Equal(IapState.hidden, IngameStore.GetItem("DiscountBundle").state);
		// Two items leave the count: the Appaloosa that was bought and the bundle that is now
		// hidden.
		Assert.Equal(before - 2, IngameStore.numItemsAvailable);
	}

	[Fact]
	public void DeliveredBundleBuysItsContentAndReachesTheGame()
	{
		Boot();
		// Complete means the delivered purchase was fully handled in one call.
		Assert.Equal(PurchaseProcessingResult.Complete, UnityPurchasing.DeliverPurchaseForTest("DiscountBundle"));
		Assert.True(IngameStore.IsPurchased("ShireHorse"));
		Assert.True(Game.IsProductAvailable(InAppType.DiscountBundle));
		Assert.True(Game.IsProductAvailable(InAppType.Pony));
		Assert.True(Game.IsPremiumVersion());
	}

	[Fact]
	public void MoneyPurchaseIsRefusedUnpaidAndClearsBusy()
	{
		Boot();
		// A money purchase returns true when it starts and sets busy while it waits for an answer.
		Assert.True(IngameStore.OnBuy("Unicorn", false));
		Assert.True(IngameStore.busy);
		// While busy, any further purchase is refused, even one paid with coins.
		Assert.False(IngameStore.OnBuy("Tinker", true));
		EngineHost.Frame();
		Assert.False(IngameStore.busy);
		Assert.False(IngameStore.IsPurchased("Unicorn"));
		Assert.False(Game.IsProductAvailable(InAppType.Unicorn));
	}

	/// <summary>
	/// Both the newer key, which carries a leading coin value, and the older key are loaded.
	/// </summary>
	[Theory]
	[InlineData(IngameStore.savekeyNew, "55;Appaloosa;1;", InAppType.Appaloosa)]
	[InlineData(IngameStore.savekey, "Mustang;1;", InAppType.Mustang)]
	public void SavedStateIsLoadedAndReportedToTheGame(string key, string data, InAppType type)
	{
		Boot(setup: () => PlayerPrefs.SetString(key, data));
		Assert.True(IngameStore.IsPurchased(type.ToString()));
		Assert.True(Game.IsProductAvailable(type));
		Assert.False(IngameStore.IsPurchased("Pony"));
	}

	[Fact]
	public void SpecialOfferShowsOnlyInsideItsWindowOnceTheTimerRuns()
	{
		Boot();
		Assert.Equal(IapState.hidden, IngameStore.GetItem("StarterPack").state);
		// An item that is not a special offer reports TimeSpan.MaxValue.
		Assert.Equal(TimeSpan.MaxValue, IngameStore.GetSpecialOfferTime("Pony"));

		IngameStore.StartSpecialOfferTimer();
		Assert.Equal(IapState.available, IngameStore.GetItem("StarterPack").state);
		TimeSpan left = IngameStore.GetSpecialOfferTime("StarterPack");
		// The window is 72 hours, and the lower bound allows for time elapsed during the test.
		Assert.InRange(left, TimeSpan.FromHours(71.9), TimeSpan.FromHours(72));
	}

	[Fact]
	public void DiscountTimerCountsDownAndEndsOnceAnythingIsBought()
	{
		Boot();
		Assert.Null(IngameStore.GetDiscountAvailableTime());
		IngameStore.StartDiscount(2);
		// Two days give 48:00:00, and the pattern allows a few seconds to pass before the read.
		Assert.Matches(@"^(47:59:5\d|48:00:00)$", IngameStore.GetDiscountAvailableTime());

		Game.GetSaveData().SetMoney(100);
		IngameStore.OnBuy("Pony", true);
		Assert.Equal(IngameStore.DISCOUNT_ENDED, IngameStore.GetDiscountAvailableTime());
		IngameStore.StartDiscount(2);
		// Once ended, the discount cannot be started again.
		Assert.Equal(IngameStore.DISCOUNT_ENDED, IngameStore.GetDiscountAvailableTime());
	}
}
