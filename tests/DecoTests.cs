/*
 * Checks which deco items count as owned, the default equipment per horse, the new-item counter
 * and the deco shop and saddle-house flows. Every test first resets the shared static state
 * through Boot, NewGame or EngineHost.Reset, then reads or replaces the static
 * DecoManager.decoItems table and the current save data. The UI tests type commands into Run and
 * then assert on the save data, the equipped slots and which buttons are active.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using static TestHost;

public class DecoTests
{
	/// <summary>
	/// Picks the first item of a type in table order; First throws if the table has none of that
	/// type.
	/// </summary>
	static DecoItem First(DecoItem.DecoType type) { return DecoManager.decoItems.First(d => d.decoType == type); }

	[Fact]
	public void OwnershipFollowsTheDecoType()
	{
		Boot();
		Assert.True(DecoManager.OwnsDeco(First(DecoItem.DecoType.DefaultItem)));
		Assert.True(DecoManager.OwnsDeco(First(DecoItem.DecoType.FreeItem)));

		DecoItem normal = First(DecoItem.DecoType.NormalItem);
		Assert.False(DecoManager.OwnsDeco(normal));
		// Buying the same item twice still leaves its id in purchasedDecoIds only once.
		DecoManager.BuyDeco(normal);
		DecoManager.BuyDeco(normal);
		Assert.True(DecoManager.OwnsDeco(normal.id));
		Assert.Equal(new[] { normal.id }, Game.GetSaveData().purchasedDecoIds);

		DecoItem pony = First(DecoItem.DecoType.UnlockByPonyInapp);
		Assert.True(DecoManager.IsDecoInAppPurchase(pony));
		Assert.False(DecoManager.OwnsDeco(pony));
		// Delivering the Pony product unlocks the pony's in-app deco without any BuyDeco call.
		UnityPurchasing.DeliverPurchaseForTest("Pony");
		Assert.True(DecoManager.OwnsDeco(pony));
	}

	/// <summary>
	/// Builds a bare DecoItem on a new GameObject with only id, tab and type set, so price and
	/// every other field keep their defaults.
	/// </summary>
	static DecoItem Deco(int id, DecoTab tab, DecoItem.DecoType type)
	{
		DecoItem d = new GameObject("Deco" + id).AddComponent<DecoItem>();
		d.id = id;
		d.tab = tab;
		d.decoType = type;
		return d;
	}

	[Fact]
	public void DefaultEquipmentPerHorse()
	{
		EngineHost.Reset();
		// A fresh temp folder per run keeps earlier saves out of this test.
		EngineHost.DataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "deco-" + Guid.NewGuid().ToString("N"));
		DecoManager.decoItems = new[]
		{
			Deco(1, DecoTab.SaddleCloth, DecoItem.DecoType.DefaultItem), Deco(2, DecoTab.Saddle, DecoItem.DecoType.DefaultItem),
			Deco(3, DecoTab.Saddle, DecoItem.DecoType.UnlockByPonyInapp), Deco(4, DecoTab.Bridle, DecoItem.DecoType.UnlockByPonyInapp),
			Deco(5, DecoTab.SaddleCloth, DecoItem.DecoType.DefaultItem), Deco(6, DecoTab.Fun, DecoItem.DecoType.NormalItem),
		};
		// Judging by the ids, the slots run SaddleCloth, Saddle, Bridle and two more, with 0 for
		// none. The brown horse gets default 5 rather than 1 where SaddleCloth has two defaults,
		// and Saddle default 2. The pony gets the pony in-app items 3 and 4 and nothing on
		// SaddleCloth. The NormalItem on Fun is never a default.
		Assert.Equal(new[] { 5, 2, 0, 0, 0 }, DecoManager.GetDefaultEquipment(new Horse { horseType = HorseType.BigBrownHorse }));
		Assert.Equal(new[] { 0, 3, 4, 0, 0 }, DecoManager.GetDefaultEquipment(new Horse { horseType = HorseType.PremiumPony }));
	}

	/// <summary>
	/// With ids 1..30 and five defaults: known 20 leaves ids 21..30, ten items, and subtracting the
	/// five defaults gives "5", shown. Known 25 leaves five items minus five, "0", and the counter
	/// hides.
	/// </summary>
	[Theory]
	[InlineData(20, "5", true)]
	[InlineData(25, "0", false)]
	public void NewItemCountIsTheIdsAboveTheHighestKnownLessDefaults(int known, string text, bool shown)
	{
		Boot();
		// Ids 1..30, five of them default items.
		DecoManager.decoItems = Enumerable.Range(1, 30).Select(id => Deco(id, DecoTab.Fun, id <= 5 ? DecoItem.DecoType.DefaultItem : DecoItem.DecoType.NormalItem)).ToArray();
		DecoReadCounter counter = Counter();
		Game.GetSaveData().highestKnownDecoId = known;
		counter.UpdateCounterValue();
		Assert.Equal(text, counter.txt.text);
		Assert.Equal(shown, counter.txt.enabled);
	}

	static DecoReadCounter Counter() { return EngineHost.SceneObjects.Select(g => g.GetComponent<DecoReadCounter>()).First(c => c != null); }

	/// <summary>
	/// Reads the object's own activeSelf flag, not whether its parents are active too.
	/// </summary>
	static bool Active(string name) { return Find<Transform>(name).gameObject.activeSelf; }

	[Fact]
	public void AnInAppDecoRowIsNotBoughtWithHorseshoes()
	{
		NewGame();
		Game.GetSaveData().SetMoney(90);
		Run("click ShopButton", "wait 1", "click DecoTab0", "frames 1", "click 1DecoElement(Clone)", "click 1DecoElement(Clone)");
		// The last SaddleCloth item is an in-app item, so the two clicks on its row spend nothing
		// and record no purchase.
		DecoItem western = DecoManager.decoItems.Where(d => d.tab == DecoTab.SaddleCloth).Last();
		Assert.Equal(DecoItem.DecoType.UnlockByDecoWesternInapp, western.decoType);
		Assert.False(DecoManager.OwnsDeco(western));
		Assert.Empty(Game.GetSaveData().purchasedDecoIds);
		Assert.False(Game.GetSaveData().hasPurchasedDecoItem);
		Assert.Equal(90, Game.GetSaveData().GetMoney());
	}

	[Fact]
	public void ATabWithoutAnEquippedItemOpensOnItsOwnFirstItem()
	{
		NewGame();
		// Slot value 0 means no Fun item is equipped.
		HorseManager.GetHorse().equippedItems[(int)DecoTab.Fun] = 0;
		Game.LoadLevel("_lvl_saddlehouse");
		// The saddle house opens on the Fun tab at its first item (the owned default); next goes
		// to the second, which is for sale.
		Run("wait 2", "click button_nextItem");
		// The second Fun item is not owned, so the equip button shows and the equipped slot stays
		// 0.
		Assert.True(Active("button_equip"));
		Assert.Equal(0, HorseManager.GetHorse().equippedItems[(int)DecoTab.Fun]);
	}

	[Fact]
	public void SaddleHouseJobFromTheStartProgram()
	{
		NewGame();
		Game.GetSaveData().SetMoney(90);
		Assert.True(Counter().txt.enabled);

		// The deco list: newest first after the news banner, bought on click when affordable;
		// closing it marks every item seen, so the counter on the deco button hides.
		Run("click ShopButton", "wait 1", "click DecoTab1", "frames 1", "click 4DecoElement(Clone)");
		// The fourth list element maps to the fourth-newest Saddle item, index 3 of the reversed
		// tab list.
		DecoItem saddle = DecoManager.decoItems.Where(d => d.tab == DecoTab.Saddle).Reverse().ElementAt(3);
		Assert.True(DecoManager.OwnsDeco(saddle));
		int money = 90 - saddle.price;
		Assert.Equal(money, Game.GetSaveData().GetMoney());
		Run("click DecoTab5", "frames 1");	// All
		// The All tab lists one row per deco item.
		Assert.Equal(DecoManager.decoItems.Length, EngineHost.SceneObjects.Count(g => g.GetComponent<PurchasableListElement>() != null));
		Run("click CloseButton", "wait 1");
		Assert.False(Counter().txt.enabled);

		DecoItem[] fun = DecoManager.decoItems.Where(d => d.tab == DecoTab.Fun).ToArray();
		DecoItem[] bandages = DecoManager.decoItems.Where(d => d.tab == DecoTab.Bandages).ToArray();
		Horse horse = HorseManager.GetHorse();
		Run("click ContinueButton", "click DecoShopButton", "wait 2");
		Assert.Equal(PopupType.PimpMyHorse, Game.GetMenuController().GetPopup().type);
		Assert.False(Active("button_prevItem"));

		// Tab Fun: a swipe browses to a horseshoe item, which is bought and equipped.
		Run("drag 800 400 200 400", "click button_equip");
		money -= fun[1].price;
		Assert.Equal(money, Game.GetSaveData().GetMoney());
		Assert.Equal(fun[1].id, horse.equippedItems[(int)DecoTab.Fun]);
		// The in-app item opens the store on its pack; bought there, it is equipped on Back.
		Run("click button_nextItem", "click button_nextItem", "click button_equip", "wait 1");
		// The next button hides because fun[3] is the last Fun item.
		Assert.False(Active("button_nextItem"));
		Assert.Equal(Store.IngameStoreUI.StoreState.store, Store.IngameStoreUI.state);
		Run("click BuyCoinsButton", "click StoreCloseButton", "wait 2");
		Assert.Equal(fun[3].id, horse.equippedItems[(int)DecoTab.Fun]);

		// Tab Bandages: an item dearer than what is left is not bought.
		money = Game.GetSaveData().GetMoney();
		Run("click TabBandages", "click button_nextItem", "click button_nextItem", "click button_equip");
		Assert.True(bandages[2].price > money);
		Assert.False(DecoManager.OwnsDeco(bandages[2]));
		Assert.Equal(money, Game.GetSaveData().GetMoney());

		Run("click ShittyHackCloseButton", "wait 2");
		Assert.Equal("_lvl_farm", Application.loadedLevelName);
		// Leaving the saddle house raises the highest known id to the largest deco id, which is
		// why the counter stays hidden.
		Assert.Equal(DecoManager.GetMaxDecoId(), Game.GetSaveData().highestKnownDecoId);
	}
}
