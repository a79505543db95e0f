// The popup prefabs MenuController loads from Resources ("popups/Popup" + type) and the list
// element prefabs they use; the popups whose buttons call level objects are made by their level.
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>
		/// Builds an empty popup root with no parent, named "Popup" plus the type, and gives it a
		/// Popup component that stores the type and the hideIngameMenu flag. The name is also the
		/// resource key that Register uses, so PopupType.Shop becomes the object "PopupShop", which
		/// is registered as "popups/PopupShop".
		/// </summary>
		static GameObject PopupObj(PopupType type, bool hideIngameMenu = false)
		{
			GameObject go = Ui("Popup" + type, null, 0, 0, 100).gameObject;
			Popup popup = Add<Popup>(go);
			popup.type = type;
			popup.hideIngameMenuWhenOpen = hideIngameMenu;
			return go;
		}

		/// <summary>
		/// The resource path comes from the object's name, so renaming a popup root also moves it
		/// to another resource path.
		/// </summary>
		static void Register(GameObject popup) { EngineHost.RegisterResource("popups/" + popup.name, popup); }

		/// <summary>The popups whose buttons call the MenuController or the popup itself.</summary>
		static void MenuPopups(GameObject menu)
		{
			// Every popup and element prefab below is created inside EngineHost.PrefabScope, the
			// same scope Boot uses for Templates.
			using (EngineHost.PrefabScope())
			{
				GameObject main = PopupObj(PopupType.MainMenu);
				// Both main menu buttons call OnUpdateMenu on the menu with the same argument, 0;
				// only their names and positions differ.
				Btn("PlayButton", main.transform, 452, 380, menu, "OnUpdateMenu", 0, 110);
				Btn("OptionsButton", main.transform, 452, 300, menu, "OnUpdateMenu", 0, 110);
				Register(main);

				GameObject notify = PopupObj(PopupType.Notify);
				Txt("Text", notify.transform, 312, 420, "", 110);
				Btn("ContinueButton", notify.transform, 452, 300, menu, "OnClosePopup", 0, 110);
				Register(notify);

				GameObject news = PopupObj(PopupType.News);
				Txt("Text", news.transform, 312, 420, "NEWS_HEADER", 110);
				Btn("CloseButton", news.transform, 452, 300, menu, "OnClosePopup", 0, 110);
				Register(news);

				// SaveSlotsPopup builds its own root through PopupObj, so it is registered as
				// "popups/PopupLoadAndSave".
				Register(SaveSlotsPopup(menu));
				// PopupInfoText returns the object it was given, so the call can be nested. The
				// Continue button calls OnCloseSelf on the popup itself, while Notify and News
				// close through the menu's OnClosePopup.
				GameObject infoText = PopupInfoText(PopupObj(PopupType.InfoText));
				Btn("ContinueButton", infoText.transform, 452, 250, infoText, "OnCloseSelf", 0, 110);
				Register(infoText);

				GameObject image = PopupObj(PopupType.InfoImage);
				InfoImagePopup info = Add<InfoImagePopup>(image);
				info.image = Icon("Image", image.transform, 312, 300, 105);
				Btn("CloseButton", image.transform, 452, 200, image, "OnCloseSelf", 0, 110);
				Register(image);

				// Only the achievements and shop popups pass true for hideIngameMenu; every other
				// popup keeps the default false.
				GameObject achievements = PopupObj(PopupType.Achievements, true);
				AchievementPopup list = Add<AchievementPopup>(achievements);
				// The second argument is the popup root, so the list's container is created under
				// this popup.
				List(list, achievements, true);
				list.prefab = AchievementElementPrefab();
				Txt("Title", achievements.transform, 312, 700, "ACHIEVEMENTS_TITLE", 110);
				Btn("CloseButton", achievements.transform, 890, 10, menu, "OnClosePopup", 0, 110);
				Register(achievements);

				// The shop popup is the horseshoe shop of decorations, one tab per deco tab and the All tab.
				GameObject shop = PopupObj(PopupType.Shop, true);
				DecorationPopup decos = Add<DecorationPopup>(shop);
				List(decos, shop, true);
				decos.prefab = DecoElementPrefab();
				// Makes one button per DecoTab value, from 0 up to and including All, and passes
				// the tab number as the button's argument. The x position steps by 130, so tab 2
				// sits at 40 + 260 = 300.
				for (int tab = 0; tab <= (int)DecoTab.All; tab++) Btn("DecoTab" + tab, shop.transform, 40 + 130 * tab, 700, shop, "OnClickedTab", tab, 110);
				Btn("CloseButton", shop.transform, 890, 10, menu, "OnClosePopup", 0, 110);
				Register(shop);

				GameObject overview = PopupObj(PopupType.ChallengeOverview);
				ChallengeOverviewPopup challenges = Add<ChallengeOverviewPopup>(overview);
				challenges.container = Ui("Container", overview.transform, 60, 330, 105);
				// This popup sets elementOffset directly rather than through List, because it is
				// not a ScrollableList.
				challenges.elementOffset = 180;
				challenges.elementPrefab = ChallengeSlotPrefab();
				Register(overview);

				GameObject results = PopupObj(PopupType.ChallengeResults);
				ChallengeResultsPopup result = Add<ChallengeResultsPopup>(results);
				result.slotContainer = Ui("Slot", results.transform, 452, 620, 105).transform;
				result.slotPrefab = ChallengeSlotPrefab();
				// The tip is the popup's own InfoTextPopup, so an achievement notice after the ride shows in it.
				PopupInfoText(results);
				// Continue calls BackToChallengeOverview on the results popup itself, not on the
				// menu.
				Btn("ContinueButton", results.transform, 452, 100, results, "BackToChallengeOverview", 0, 110);
				Register(results);

				GameObject banner = PopupObj(PopupType.BannerShowjumping);
				BannerShowjumping show = Add<BannerShowjumping>(banner);
				show.m_LinkGoogle = "market://details?id=com.example.showjumping";
				// The banner picture is a blank 768 by 256 texture, the same size as the news
				// banners registered in Templates.
				Pic("Banner", banner.transform, 128, 300, Tex(768, 256), 105);
				Btn("OpenLinkButton", banner.transform, 382, 200, banner, "OpenLink", 0, 110);
				Btn("CloseButton", banner.transform, 522, 200, banner, "OnClosePopup", 0, 110);
				Register(banner);
			}
		}

		/// <summary>
		/// Both callers pass vertical = true, which gives an element offset of -90; a horizontal
		/// list would get 180. Only an AdScrollableList gets a banner prefab; other lists are left
		/// as they are.
		/// </summary>
		static void List(ScrollableList list, GameObject popup, bool vertical)
		{
			list.container = Ui("Container", popup.transform, 200, 560, 105);
			list.verticalScrolling = vertical;
			list.elementOffset = vertical ? -90 : 180;
			if (list is AdScrollableList ads) ads.bannerPrefab = BannerPrefab();
		}

		/// <summary>
		/// Builds three fixed slots numbered from 1. They use the files savegame1.xml to
		/// savegame3.xml and the loca ids SAVESLOT_1 to SAVESLOT_3, and they sit at y = 520 -
		/// 110*i, which gives 520, 410 and 300.
		/// </summary>
		static GameObject SaveSlotsPopup(GameObject menu)
		{
			GameObject go = PopupObj(PopupType.LoadAndSave);
			SaveGameList list = Add<SaveGameList>(go);
			Transform panel = Ui("panel", go.transform).transform;
			list.slots = new SaveGameSlot[3];
			for (int i = 0; i < 3; i++)
			{
				int n = i + 1;
				float y = 520 - 110 * i;
				SaveGameSlot slot = list.slots[i] = new SaveGameSlot { fileName = "savegame" + n + ".xml", locaId = "SAVESLOT_" + n };
				// Every slot button and every delete button sends the same argument, 0, to its
				// handler on the popup.
				slot.button = Btn("Slot" + n + "Button", panel, 400, y, go, "OnSlotSelected", 0, 110);
				Txt("Caption", slot.button.transform, 0, 0, "", 111);
				slot.deleteButton = Btn("Slot" + n + "DeleteButton", panel, 540, y, go, "OnDeleteSavegame", 0, 110);
				// The stars text is a child of a separate "Slot<n>Level" element at x 300, not of
				// the slot button.
				slot.stars = Txt("Stars", Ui("Slot" + n + "Level", panel, 300, y, 110).transform, 0, 0, "", 111);
			}
			Btn("BackButton", panel, 452, 100, menu, "OnClosePopup", 0, 110);
			// The confirm overlay is a child of the popup root, not of the panel. Its Yes and No
			// buttons are created here with no target and no method.
			list.confirmDeletePopup = Ui("ConfirmDelete", go.transform, 0, 0, 120);
			Txt("Text", list.confirmDeletePopup.transform, 312, 420, "", 121);
			Btn("YesButton", list.confirmDeletePopup.transform, 382, 300, null, null, 0, 121);
			Btn("NoButton", list.confirmDeletePopup.transform, 522, 300, null, null, 0, 121);
			return go;
		}

		/// <summary>Puts an InfoTextPopup on go: an animated panel with portrait and text, and a
		/// continue button that stays in place.</summary>
		static GameObject PopupInfoText(GameObject go)
		{
			// Used for both the InfoText popup and the challenge results popup. All four portrait
			// textures are blank 128 by 128 textures.
			InfoTextPopup info = Add<InfoTextPopup>(go);
			Transform panel = Ui("Panel", go.transform, 0, 0, 105).transform;
			Add<UIAnimation>(panel.gameObject);
			info.portrait = Icon("Portrait", panel, 180, 420, 106);
			info.portraitStable = Tex(128, 128);
			info.portraitRiding = Tex(128, 128);
			info.portraitSaddleHouse = Tex(128, 128);
			info.portraitFarm = Tex(128, 128);
			info.text = Txt("Text", panel, 330, 440, "", 106);
			info.achievementContainer = Ui("Achievements", panel, 330, 360, 106).transform;
			// Each call creates a new element prefab, so every info text popup and the
			// achievements list each hold their own copy.
			info.elementPrefab = AchievementElementPrefab();
			return go;
		}

		static AchievementElement AchievementElementPrefab()
		{
			AchievementElement e = Add<AchievementElement>(Ui("AchievementElement", null, 0, 0, 106).gameObject);
			e.nameText = Txt("Name", e.transform, 0, 30, "", 107);
			e.descriptionText = Txt("Description", e.transform, 0, 0, "", 107);
			// The three state icons share one position and are stored in the order Open,
			// Fulfilled, Completed.
			e.stateObjects = new[] { Icon("Open", e.transform, -60, 0, 107).gameObject, Icon("Fulfilled", e.transform, -60, 0, 107).gameObject, Icon("Completed", e.transform, -60, 0, 107).gameObject };
			return e;
		}

		static AdScrollableListElement BannerPrefab()
		{
			// Below the list elements, so an element over the banner takes the click.
			return Add<AdScrollableListElement>(Ui("NewsBanner", null, 0, 0, 105).gameObject);
		}

		static PurchasableListElement DecoElementPrefab()
		{
			// The element is its own button, so each element's button has the element's name.
			UIButton button = Btn("DecoElement", null, 0, 0, null, null, 0, 106);
			// The list element component sits on the button's own object, so the element and its
			// button are the same GameObject.
			PurchasableListElement e = Add<PurchasableListElement>(button.gameObject);
			e.button = button;
			e.priceText = Txt("Price", button.transform, 130, 10, "", 107);
			e.newIcon = Icon("New", button.transform, 100, 30, 107).gameObject;
			return e;
		}

		static ChallengeSlot ChallengeSlotPrefab()
		{
			// Each call builds a separate prefab; both the overview and the results popup call
			// this.
			GameObject go = Btn("ChallengeSlot", null, 0, 0, null, null, 0, 106).gameObject;
			Add<EventListener>(go);
			ChallengeSlot slot = Add<ChallengeSlot>(go);
			Transform t = go.transform;
			slot.numberText = Txt("Number", t, 0, 50, "", 107);
			slot.timeText = Txt("Time", t, 0, -30, "", 107);
			slot.lastTimeText = Txt("LastTime", t, 0, -60, "", 107);
			slot.timeIcon = Icon("TimeIcon", t, -30, -30, 107).GetComponent<UIElement>();
			slot.medal = Icon("Medal", t, 90, 50, 107).GetComponent<UIElement>();
			slot.energyGood = Icon("EnergyGood", t, 90, 0, 107).GetComponent<UIElement>();
			slot.energyBad = Icon("EnergyBad", t, 90, 0, 107).GetComponent<UIElement>();
			slot.arrow = Icon("Arrow", t, 40, 80, 107).GetComponent<UIElement>();
			slot.overview = Pic("Overview", t, 0, 60, Blank, 107);
			// The three stars sit at x 20, 40 and 60. They are not stored on the slot and have
			// only their names, star1 to star3.
			for (int i = 1; i <= 3; i++) Icon("star" + i, t, 20 * i, -90, 107);
			return slot;
		}
	}
}
