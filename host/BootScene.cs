// The boot scene (level 1): the objects that live through the whole program, with the values the
// scene gives them.
using System.Linq;
using Store;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
	public static partial class Scenes
	{
		// Store catalogue: id, in-app granted, coin price (0: real money only), tab (0 horses, 1 deco, 2 rides);
		// title and description are the loca ids IAP_<ID> and IAPD_<ID>.
		static readonly (string id, InAppType type, int coins, int tab)[] Catalogue =
		{
			("Pony", InAppType.Pony, 30, 0), ("Appaloosa", InAppType.Appaloosa, 40, 0), ("ShireHorse", InAppType.ShireHorse, 40, 0),
			("Clydesdale", InAppType.Clydesdale, 50, 0), ("Quarterhorse", InAppType.Quarterhorse, 50, 0), ("Mustang", InAppType.Mustang, 60, 0),
			("Knabstrupper", InAppType.Knabstrupper, 60, 0), ("Unicorn", InAppType.Unicorn, 100, 0), ("Tinker", InAppType.Tinker, 70, 0),
			("DecoShow", InAppType.DecoShow, 0, 1), ("DecoWestern", InAppType.DecoWestern, 20, 1), ("DecoDressage", InAppType.DecoDressage, 20, 1),
			("Freeride", InAppType.Freeride, 25, 2), ("MountainRide", InAppType.MountainRide, 35, 2), ("DesertRide", InAppType.DesertRide, 35, 2),
			("Outdoor", InAppType.Outdoor, 25, 2), ("Outdoor2", InAppType.Outdoor2, 30, 2), ("Outdoor3", InAppType.Outdoor3, 30, 2),
			("ChallengePack", InAppType.ChallangePack, 20, 2),
			("DiscountBundle", InAppType.DiscountBundle, 0, 0), ("StarterPack", InAppType.StarterPack, 0, 2),
		};

		/// <summary>
		/// Builds every object that lives through the whole program. Each root gets
		/// DontDestroyOnLoad, so later level loads keep the camera, the Game managers, the store,
		/// news, menu, deco, achievement and options objects.
		/// </summary>
		static void BootScene()
		{
			// CameraMove reads CameraControl with GetComponent in Awake, so both must sit on this
			// one object. ClickRayCast and the ray casts use Camera.main, which is found through
			// the MainCamera tag set below.
			GameObject cam = Obj("Main Camera");
			cam.tag = "MainCamera";
			// The pose is 12 units up and 18 back, pitched 35 degrees down. It is set before
			// CameraControl is added, so the home pose that CameraControl records, and the spot
			// ResetMoveTarget returns moveTarget to, is this one rather than the origin.
			cam.transform.position = new Vector3(0, 12, -18);
			cam.transform.rotation = Quaternion.Euler(35, 0, 0);
			Add<Camera>(cam);
			Add<AudioSource>(cam);
			Add<CameraControl>(cam);
			Add<CameraMove>(cam);
			Add<ClickRayCast>(cam);
			// Levels don't bring their own camera. HouseInside only retargets this one with
			// InstantlySetTarget.
			Object.DontDestroyOnLoad(cam);

			GameObject game = Obj("Game");
			LocaManager loca = Add<LocaManager>(game);
			// Only English and German are listed.
			loca.supportedLocales = new[] { "en", "de" };
			FontManager fonts = Add<FontManager>(game);
			fonts.fontStd = new Font("Std");
			fonts.fontStdBold = new Font("StdBold");
			fonts.fontUnicode = new Font("Unicode");
			fonts.fontUnicodeBold = new Font("UnicodeBold");
			fonts.fontOpensans = new Font("Opensans");
			fonts.fontCounter = new Font("Counter");
			Add<GuiScaling>(game);
			// Game.items keeps only the id and in-app type of each Catalogue row, in Catalogue
			// order. The coin prices and tabs reach the store through the IapItem list in
			// StoreObjects instead.
			Add<Game>(game).items = Catalogue.Select(c => new StoreItem { id = c.id, type = c.type }).ToArray();
			Add<HUDFPS>(game);
			Add<SaveGameHelper>(game);
			// Three save files are known by name.
			Add<SavegameFixer>(game).savegames = new[] { "savegame1.xml", "savegame2.xml", "savegame3.xml" };
			Add<FlurryHandler>(game);
			Add<OnlineTester>(game);
			Add<RateMyApp>(game).appIdFreeGoogle = "com.example.game";
			Add<FingerGestures>(game);
			// There is one entry per ESound value from 0 up to but not including COUNT. Each entry
			// loads the clip named after its enum value at volume 1, so a value added before COUNT
			// gets its entry without further edits here.
			Add<SoundPlayer>(game).sounds = Enumerable.Range(0, (int)ESound.COUNT)
				.Select(i => new SoundPlayer.Sound { name = (ESound)i, clip = Sound(((ESound)i).ToString()), volume = 1 }).ToList();
			Object.DontDestroyOnLoad(game);

			StoreObjects();
			NewsObjects();
			MenuObjects();
			DecoObjects();
			AchievementObjects();
			OptionsObjects();
		}

		static void StoreObjects()
		{
			GameObject go = UiObj("IngameStore", null);
			IngameStore store = Add<IngameStore>(go);
			// The store gets a discount period of 3 days.
			store.discountDays = 3;
			// Each Catalogue row becomes one IapItem, and its index sets displayPriority. For
			// example, row 16, ("Outdoor2", Outdoor2, 30, 2), gives sku "outdoor2", title id
			// "IAP_OUTDOOR2", description id "IAPD_OUTDOOR2", 30 coins, category 2, priority 16
			// and type standard. The two bundles list their contents by catalogue id, so renaming
			// an id means editing those strings too. Only StarterPack gets an offer time, from
			// hour 0 to hour 72.
			store.items = Catalogue.Select((c, i) => new IapItem
			{
				id = c.id, skuGoogle = c.id.ToLowerInvariant(), locaIdTitle = "IAP_" + c.id.ToUpperInvariant(), locaIdDescription = "IAPD_" + c.id.ToUpperInvariant(), coins = c.coins, category = c.tab,
				displayPriority = i, icon = BlankSprite(), screenshot = BlankSprite(),
				type = c.id == "DiscountBundle" || c.id == "StarterPack" ? IapType.bundle : IapType.standard,
				bundleContent = c.id == "DiscountBundle" ? new[] { "Pony", "Appaloosa", "ShireHorse" } : c.id == "StarterPack" ? new[] { "Freeride", "Outdoor" } : new string[0],
				specialOfferTimes = c.id == "StarterPack" ? new[] { new SpecialOfferTime { hoursStart = 0, hoursEnd = 72 } } : new SpecialOfferTime[0],
			}).ToArray();

			// The EventSystem has to exist below the store root before the GetComponentInChildren
			// lookup two lines down, or ui.eventSystem stays null.
			Add<EventSystem>(UiObj("EventSystem", go.transform));
			Add<Animator>(go);
			IngameStoreUI ui = Add<IngameStoreUI>(go);
			ui.eventSystem = go.GetComponentInChildren<EventSystem>();
			ui.canvasSetOrder = Add<Canvas>(go);
			ui.btnStart = StoreButton("StoreStartButton", go.transform, ui).gameObject;
			ui.textNewItemsNotifier = Label("NewItemsText", UiObj("NewItemsBadge", go.transform).transform);
			Transform panel = UiObj("StorePanel", go.transform).transform;
			// The start button and the store panel start hidden, each shown by its own animator
			// parameter. Close, restore, scroll, entries, selection and tabs are all children of
			// the panel, so they appear and vanish with it.
			AnimatorStates(go, "start", ui.btnStart);
			AnimatorStates(go, "store", panel.gameObject);
			ui.btnClose = StoreButton("StoreCloseButton", panel, ui).gameObject;
			ui.btnRestore = StoreButton("StoreRestoreButton", panel, ui).gameObject;
			ui.scroll = UiObj("Scroll", panel);
			// The ScrollRect scrolls the Panel child of Scroll, which a GridLayoutGroup lays out.
			ui.panel = UiObj("Panel", ui.scroll.transform).GetComponent<RectTransform>();
			Add<GridLayoutGroup>(ui.panel.gameObject);
			Add<ScrollRect>(ui.scroll).content = ui.panel;
			// Entry is the template that entries are made from, while SpecialEntry is a single
			// entry used directly. Both are built by StoreEntry below.
			ui.entryPrefab = StoreEntry("Entry", panel).gameObject;
			ui.specialEntry = StoreEntry("SpecialEntry", panel);

			// The selection shows the chosen item's screenshot, bought mark, countdown and the two
			// title variants.
			IngameStoreSelection sel = Add<IngameStoreSelection>(UiObj("Selection", panel));
			sel.transformMask = UiObj("Mask", sel.transform).GetComponent<RectTransform>();
			sel.screenshot = Add<Image>(UiObj("Screenshot", sel.transform));
			sel.bought = UiObj("Bought", sel.transform);
			sel.countdown = UiObj("Countdown", sel.transform);
			sel.textCountdown = Label("CountdownText", sel.countdown.transform);
			sel.textStandard = Label("Title", sel.transform);
			sel.textWithCountdown = Label("TitleWithCountdown", sel.transform);
			// The two buy buttons are built the same way and differ only in the coinButton flag.
			sel.btnBuy = StoreBuyButton("BuyButton", sel.transform, ui, false);
			sel.btnBuyCoins = StoreBuyButton("BuyCoinsButton", sel.transform, ui, true);
			ui.selection = sel;

			string[] tabs = { "TabHorses", "TabDeco", "TabRides" };
			// The tab index becomes m_Category, so the order of the tabs array must match the
			// catalogue's tab numbers: 0 horses, 1 deco, 2 rides. The first tab is the one the
			// store opens on.
			for (int i = 0; i < tabs.Length; i++)
			{
				Button tab = StoreButton(tabs[i], panel, ui, "OnTabSelect");
				Add<StoreTabCategory>(tab.gameObject).m_Category = i;
				if (i == 0) ui.m_TabStart = tab.gameObject;
			}
		}

		/// <summary>A store button: onClick hands the button itself to IngameStoreUI.</summary>
		static Button StoreButton(string name, Transform parent, IngameStoreUI ui, string method = "OnClick")
		{
			// The button's own GameObject is set as the call's argument, so one handler on
			// IngameStoreUI can tell which button was pressed.
			Button b = UButton(name, parent, ui, method, null, "");
			b.GetComponent<PersistentCall>().argument = b.gameObject;
			return b;
		}

		/// <summary>Stand-in for the store's animator controller: its state shows the objects while
		/// the parameter is set.</summary>
		static void AnimatorStates(GameObject go, string parameter, GameObject shown)
		{
			AnimatorState state = go.AddComponent<AnimatorState>();
			state.parameter = parameter;
			state.shown = shown;
			// The shown object is switched off at build time and only the animator parameter
			// reveals it.
			shown.SetActive(false);
		}

		static IngameStoreEntry StoreEntry(string name, Transform parent)
		{
			GameObject go = UiObj(name, parent);
			IngameStoreEntry entry = Add<IngameStoreEntry>(go);
			entry.picture = Add<Image>(UiObj("Picture", go.transform));
			entry.description = Label("Description", go.transform);
			entry.timer = UiObj("Timer", go.transform);
			entry.bought = UiObj("Bought", go.transform);
			entry.button = UButton("EntryButton", go.transform, entry, "OnClick");
			// Normal and highlight sprites come in three each, one per entry state.
			entry.spriteNormal = new[] { BlankSprite(), BlankSprite(), BlankSprite() };
			entry.spriteHighlight = new[] { BlankSprite(), BlankSprite(), BlankSprite() };
			return entry;
		}

		static IngameStoreButton StoreBuyButton(string name, Transform parent, IngameStoreUI ui, bool coins)
		{
			Button b = StoreButton(name, parent, ui);
			IngameStoreButton sb = Add<IngameStoreButton>(b.gameObject);
			sb.button = b;
			// The label is the first Text below the button, including inactive ones.
			sb.text = b.GetComponentInChildren<Text>(true);
			sb.coinButton = coins;
			return sb;
		}

		static GUIStyle Style(float width, float height, int top = 0)
		{
			// Only the size and a top margin are set. The margin pushes a style's element down by
			// that many units.
			return new GUIStyle { fixedWidth = width, fixedHeight = height, margin = new RectOffset(0, 0, top, 0) };
		}

		static void NewsObjects()
		{
			GameObject go = Obj("News");
			News.NewsSystem news = Add<News.NewsSystem>(go);
			// This app id is used by the news system and again by the cross-promo config below.
			news.appid = "app_horseworld";
			// The feed "server" is a folder of its own: banners fetched from it are stored in the data folder.
			news.newsUrl = "file://" + EngineHost.DataPath + "/server/news.txt";
			news.supportedLocales = new[] { "en", "de" };
			NewsGUI gui = Add<NewsGUI>(go);
			// These are fixed button and banner sizes for the news screen.
			gui.styleBtnStart = Style(200, 60);
			gui.styleCounterStart = Style(30, 30);
			gui.styleBtnStartFacebook = Style(64, 64);
			gui.styleBtnBack = Style(64, 64);
			gui.styleBtnFacebook = Style(64, 64);
			gui.styleBannerTitle = Style(600, 60);
			gui.styleBtnLink = Style(768, 256, 10);
			gui.texBG = Blank;
			gui.texBannerEmpty = Blank;
			ParentalPopup parental = Add<ParentalPopup>(go);
			parental.stylePopup = Style(500, 300);
			parental.stylePopupClose = Style(64, 64);
			parental.stylePopupCounter = Style(60, 60, 60);
			// The counter and OK styles carry top margins of 60 and 180, which stack them down
			// inside the popup.
			parental.stylePopupOk = Style(200, 80, 180);
			Add<NewsWrapper>(go);
			CrossPromoWrapper promo = Add<CrossPromoWrapper>(go);
			// There is one platform config, with the parental flag on.
			promo.configs = new[] { new CrossPromoWrapper.PlatformConfig { platform = CrossPromo.PlatformID.google, appID = "app_horseworld", parental = true } };
			promo.font = new Font("Promo");
			promo.fontCounter = new Font("PromoCounter");
			promo.urlFacebookBrowser = "http://www.publisher.example/facebook/";
			Object.DontDestroyOnLoad(go);
		}

		static void MenuObjects()
		{
			// The ingame UI comes first in the scene, so it is awake (IngameUI's instance is set)
			// before MenuController hides it.
			Transform ui = Ui("UIIngame", null).transform;
			GameObject go = Obj("MenuController");
			// With false, the UI keeps its local layout values when it moves under the
			// MenuController.
			ui.SetParent(go.transform, false);
			MenuController menu = Add<MenuController>(go);
			MusicTheme music = Add<MusicTheme>(go);
			music.music = Sound("MainTheme", 60);
			menu.uiMenu = Ui("UIMenu", go.transform).gameObject;
			Pic("Logo", menu.uiMenu.transform, 312, 480, Tex(400, 200), 5);
			menu.uiPopups = Ui("UIPopups", go.transform).gameObject;
			// Level.SetFadeAlpha finds this FullscreenRect with GetComponentInChildren on the
			// MenuController, so it must stay a child of it. It starts fully transparent, and
			// Level's FadeFromBlack then drives its alpha from 255 down to 0.
			FullscreenRect fade = Add<FullscreenRect>(Ui("Fade", go.transform, 0, 0, 1).gameObject);
			fade.useOnGUI = true;
			fade.color = new Color32(0, 0, 0, 0);

			menu.uiIngame = ui.gameObject;
			IngameUI hud = Add<IngameUI>(ui.gameObject);
			hud.roundButtons = Ui("RoundButtons", ui);
			Transform round = hud.roundButtons.transform;
			// The round buttons sit at y 10, stepping 130 units left from x 890. All of them send
			// OnUpdateMenu to the MenuController object.
			Btn("HomeButton", round, 890, 10, go, "OnUpdateMenu");
			Btn("OptionsButton", round, 760, 10, go, "OnUpdateMenu");
			Btn("AchievementButton", round, 630, 10, go, "OnUpdateMenu");
			Btn("ShopButton", round, 500, 10, go, "OnUpdateMenu");
			UIButton deco = Btn("DecoShopButton", round, 370, 10, go, "OnUpdateMenu");
			DecoReadCounter counter = Add<DecoReadCounter>(deco.gameObject);
			// The badge and count make up the deco shop's new-items counter.
			counter.bg = Icon("NewBadge", deco.transform, 90, 30, 25).GetComponent<UIElement>();
			counter.txt = Txt("NewCount", deco.transform, 95, 30, "", 26);
			hud.farmStoreButton = Btn("StoreButton", round, 240, 10, go, "OnUpdateMenu");
			// BackToFarmButton and ShittyHackCloseButton share the spot 10, 10. IngameUI decides
			// which of them shows.
			hud.backToFarmButton = Btn("BackToFarmButton", ui, 10, 10, go, "OnUpdateMenu");
			hud.hackCloseButton = Btn("ShittyHackCloseButton", ui, 10, 10, go, "OnUpdateMenu");
			hud.stableStoreButton = Btn("StableStoreButton", ui, 140, 10, go, "OnUpdateMenu");
			hud.rewardedVideoButton = Btn("RewardedVideo", ui, 10, 560, go, "OnUpdateMenu");
			Add<RewardedVideo>(hud.rewardedVideoButton.gameObject);
			hud.discountButton = Btn("DiscountButton", ui, 10, 490, go, "OnUpdateMenu");
			// The energy bar sits at y 730 and the XP bar 30 below it.
			hud.energyBar = Bar("EnergyBar", ui, 60, 730);
			// AniOverlay takes the UITexture on its own object in Awake, so it is added to the
			// flash picture itself. The picture is a child of the bar and covers the bar's origin.
			hud.energyBarAni = Add<AniOverlay>(Pic("EnergyBarAni", hud.energyBar.transform, 0, 0, Tex(200, 20), 16).gameObject);
			hud.xpBar = Bar("XpBar", ui, 60, 700);
			hud.xpBarAni = Add<AniOverlay>(Pic("XpBarAni", hud.xpBar.transform, 0, 0, Tex(200, 20), 16).gameObject);
			hud.xpIcon = Icon("XpIcon", ui, 270, 700);
			hud.txtLevel = Txt("LevelText", ui, 300, 690);
			hud.horseTypeIcon = Icon("HorseTypeIcon", ui, 10, 700);
			hud.moneyDisplay = Ui("MoneyDisplay", ui, 850, 720);
			hud.moneyIcon = Icon("MoneyIcon", hud.moneyDisplay.transform, 0, 0);
			hud.txtMoney = Txt("MoneyText", hud.moneyDisplay.transform, 40, -10);
			using (EngineHost.PrefabScope())
			{
				// Both particle systems are made inside the prefab scope with no parent, as
				// templates for the HUD's energy and XP effects.
				hud.energyParticlePrefab = Add<ParticleSystem>("EnergyParticle", null);
				hud.xpParticlePrefab = Add<ParticleSystem>("XpParticle", null);
			}
			Object.DontDestroyOnLoad(go);
			MenuPopups(go);
		}

		// Deco items: every tab has its default item and two to buy with horseshoes; the other
		// kinds are spread over the tabs (free, in-app unlocked). Model names are tab_id.
		static readonly (int id, int tab, DecoItem.DecoType type, int price)[] Decos = Enumerable.Range(0, 5).SelectMany(tab =>
			new[] { DecoItem.DecoType.DefaultItem, DecoItem.DecoType.NormalItem, DecoItem.DecoType.NormalItem, (DecoItem.DecoType)(2 + tab), (DecoItem.DecoType)(7 + tab) }
			.Take(tab < 3 ? 5 : 4).Select((type, k) => (tab, type, price: k == 1 ? 5 + 5 * tab : k == 2 ? 40 : 0)))
			.Select((d, i) => (i + 1, d.tab, d.type, d.price)).ToArray();

		/// <summary>
		/// Decos has 23 items: 5 each for tabs 0 to 2 and 4 each for tabs 3 and 4, with ids
		/// numbered from 1 in tab order. Within a tab the second item costs 5 + 5 * tab, the third
		/// costs 40, and the rest cost 0. For example, tab 3 gives ids 16 to 19, and id 17 is a
		/// NormalItem costing 20.
		/// </summary>
		static readonly string[] DecoModels = { "saddlecloth", "saddle", "bridle", "fun", "bandages" };

		/// <summary>
		/// The model name is the tab's model plus the id, e.g. DecoModel(17, 3) gives "fun_17".
		/// </summary>
		static string DecoModel(int id, int tab) { return DecoModels[tab] + "_" + id; }

		static void DecoObjects()
		{
			GameObject go = Obj("DecoManager");
			Add<DecoManager>(go);
			foreach (var deco in Decos)
			{
				// Every item becomes a child named Deco<id> under the DecoManager. Riding and
				// saddle house share one model name.
				DecoItem d = Add<DecoItem>("Deco" + deco.id, go.transform);
				d.id = deco.id;
				d.tab = (DecoTab)deco.tab;
				d.decoType = deco.type;
				d.price = deco.price;
				d.modelNameRiding = d.modelNameSaddleHouse = DecoModel(deco.id, deco.tab);
			}
			Object.DontDestroyOnLoad(go);
		}

		static void AchievementObjects()
		{
			GameObject go = Obj("AchievementSystem");
			Add<AchievementSystem>(go);
			Add<ClickScreenAchievement>("ClickAchievementButton", go.transform).numClicks = 1;
			MinigameCountAchievement groom = Add<MinigameCountAchievement>("Groom", go.transform);
			groom.minigameTypes = new[] { MinigameType.Groom };
			groom.playCount = 3;
			Add<RideCountAchievement>("Ride10", go.transform).rideCount = 10;
			// Stars3 keeps RideStarsAchievement's defaults: 3 stars in 1 challenge, not pony. That
			// gives the loca ids AC_STARS_3 and ACD_STARS_3.
			Add<RideStarsAchievement>("Stars3", go.transform);
			Add<RideCorrectGatesAchievement>("CorrectGates", go.transform).numGates = 20;
			CompleteChallengeGroupAchievement outdoor = Add<CompleteChallengeGroupAchievement>("OutdoorComplete", go.transform);
			outdoor.challengeGroup = ChallengeGroup.Outdoor;
			outdoor.numStars = 3;
			outdoor.challengeCount = 2;
			Add<CollectMoneyAchievement>("CollectMoney", go.transform).numCollected = 5;
			BuyPimpItemAchievement lamp = Add<BuyPimpItemAchievement>("BuyLamp", go.transform);
			// Id 17 is the tab 3 NormalItem priced 20 in Decos.
			lamp.decoId = 17;
			lamp.locaId = "AC_LAMP";
			// Ids follow hierarchy order from 1: ClickAchievementButton 1, Groom 2, Ride10 3,
			// Stars3 4, CorrectGates 5, OutdoorComplete 6, CollectMoney 7, BuyLamp 8. Inserting an
			// achievement shifts every id after it.
			Achievement[] all = go.GetComponentsInChildren<Achievement>(true);
			for (int i = 0; i < all.Length; i++) all[i].id = i + 1;
			Object.DontDestroyOnLoad(go);
		}

		static void OptionsObjects()
		{
			GameObject go = UiObj("Options", null);
			Options options = Add<Options>(go);
			Transform t = go.transform;
			options.m_BackgroundRect = UiObj("Background", t).GetComponent<RectTransform>();
			// The background is 600 by 400, with a 20 unit border around the buttons.
			options.m_BackgroundRect.sizeDelta = new Vector2(600, 400);
			options.m_ButtonBorder = 20;
			options.m_MuteMusic = UButton("MuteMusicButton", t, options, "ToggleMusic");
			options.m_MuteSound = UButton("MuteSoundButton", t, options, "ToggleSound");
			options.m_Contact = UButton("ContactButton", t, options, "OpenContact");
			options.m_Legal = UButton("PrivacyButton", t, options, "OpenLegal", null, "");
			options.m_Credits = UButton("CreditsButton", t, options, "OpenCredits", null, "");
			UButton("CloseOptionsButton", t, options, "CloseOptions");
			options.m_CreditsScreen = UiObj("Credits", t);
			UButton("CloseCreditsButton", options.m_CreditsScreen.transform, options, "CloseCredits");
			options.m_Buildnumber = Label("BuildNumber", t);
			// Each mute button uses one sprite for both its normal and pressed second state.
			options.m_MuteMusic2ndStateNormal = options.m_MuteMusic2ndStatePressed = BlankSprite();
			options.m_MuteSound2ndStateNormal = options.m_MuteSound2ndStatePressed = BlankSprite();
			Object.DontDestroyOnLoad(go);
		}
	}
}
