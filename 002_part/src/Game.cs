using System;
using System.Collections.Generic;
using UnityEngine;

public class Game : MonoBehaviour
{

	private static string farmLevel = "_lvl_farm";
	private static string menuLevel = "_lvl_mainmenu";
	private static string rideselectionLevel = "_lvl_rideselection";
	private static string outdoorselectionLevel = "_lvl_outdoor_selection";
	private static string ridinghallselectionLevel = "_lvl_ridinghallselection";

	private MenuController menuController;

	private static Game instance;

	public static Level level = null;
    public StoreItem[] items;

	public static bool pendingEnergyParticle = false;
	public static bool pendingXPParticle = false;
	public static bool pendingMoneyParticle = false;

	private static List<InAppType> availableItems = new List<InAppType>();

	[HideInInspector]
	public static bool showDiscountPopup = false;

	public static string loadInAppItemId = null;

	private bool noBackAfterBuy = false;

	public static bool storeVisible { get; protected set; }

	private static bool m_IsPremiumVersion = false;
	private static bool m_PermissionsGranted = false;

	const int numEasterDays = 3;

	private static bool DEBUG_EASTER_NOW = false;
	private static bool DEBUG_XMAS_NOW = false;

	void Awake() 
	{
		instance = this;
		menuController = FindObjectOfType<MenuController>();

		Store.IngameStore.PurchaseCallback = OnProductPurchased;
		Store.IngameStore.StoreVisibilityCallback = OnStoreVisible;
		Store.IngameStore.LocaCallback = LocaManager.GetString;
		Store.IngameStore.BuyWithCoinsCallback = OnProductPurchasedWithCoins;
		Store.IngameStore.GetCoinsCallback = OnStoreGetCoins;
		Store.IngameStore.SetCoinsCallback = OnStoreSetCoins;
	}

	// Use this for initialization
	void Start() 
	{
		Store.IngameStore.PurchaseCallback = OnProductPurchased;
		Store.IngameStore.NotifyIAPs(false);
		Store.IngameStore.IsPurchased("DiscountBundle");

#if UNITY_ANDROID
		Handheld.StopActivityIndicator();
#endif
		
		Application.targetFrameRate = 60;

		FixOrientation();

		Screen.orientation = ScreenOrientation.AutoRotation;

		HUDFPS fps = FindObjectOfType<HUDFPS>();
		fps.enabled = false;

		LoadLevel(menuLevel);

		HorseManager.FindHorses();

		RidingHall.FindChallenges();

		Store.IngameStoreUI.ShowStartButton(false);

		MuteMusic(isMusicMuted());
		MuteSound(isSoundMuted());
	}

	// Update is called once per frame
	public void Update() 
	{
		BrinozaUtils.UpdateFingerPos();

		UpdateCooldowns();
	}

	public static void LoadLevel(string _levelName)
	{

		if (level != null)
		{
			FlurryHandler.LogEvent("load_level_" + _levelName);

			CameraControl cam = CameraControl.GetInstance();
			cam.UseTempTargetNow();
			level = null;

			// Close SubMenuPopup if transition to new level
			// (to avoid Back2MainMenu button stays on screen)
			MenuController.ClosePopup();
		}

		ResetCamera();

		Resources.UnloadUnusedAssets();
		Application.LoadLevel(_levelName);
	}

	public static SaveData GetSaveData() {
		return SaveGameHelper.GetSaveData();
	}

	public static void Save()
	{
        if(!Game.CheckPermissions())
        {
            StopPlaying();
            return;
        }
		SaveGameHelper.Save();
	}

	public static void LoadSaveGame(string _fileName)
	{
		SaveGameHelper.LoadSaveGame(_fileName);
		StartPlaying();
	}

	public static void StartPlaying()
	{
		showDiscountPopup = false;

		Store.IngameStoreUI.ShowStartButton(false);


#pragma warning disable CS0618 // Typ oder Element ist veraltet
		GetSaveData().SavegameMigration();
#pragma warning restore CS0618 // Typ oder Element ist veraltet

		pendingEnergyParticle = false;
		pendingXPParticle = false;
		pendingMoneyParticle = false;

		instance.menuController.HideMainMenu();

		AchievementSystem sys = AchievementSystem.GetInstance();
		sys.UpdateAchievements();

		// Do not show remaining achievements after loading savegame
		sys.pendingIds.Clear();

		ShowRewardedVideoButton(false);

		LoadLevel(farmLevel);
	}

	public static void StopPlaying()
	{
		SaveGameHelper.UnloadSaveGame();
		LoadLevel(menuLevel);
		instance.menuController.HideIngameUi();

		// hide the end screen
		FullscreenRect rect = GetMenuController().GetComponentInChildren<FullscreenRect>();
		rect.color.a = 0;

		Store.IngameStoreUI.ShowStartButton(true);
	}

	public static void OnNewGameStarted()
	{

		HorseManager.AddHorse(HorseType.BigBrownHorse);
		HorseManager.AddHorse(HorseType.BigWhiteHorse);

		if (IsProductAvailable(InAppType.Pony))
		{
			Debug.LogWarning("init savegame with pony");
			HorseManager.AddHorse(HorseType.PremiumPony);
		}

		if (IsProductAvailable(InAppType.Appaloosa))
		{
			Debug.LogWarning("init savegame with appaloosa");
			HorseManager.AddHorse(HorseType.Appaloosa);
		}

		if (IsProductAvailable(InAppType.ShireHorse))
		{
			Debug.LogWarning("init savegame with shirehorse");
			HorseManager.AddHorse(HorseType.ShireHorse);
		}

		if (IsProductAvailable(InAppType.Quarterhorse))
		{
			Debug.LogWarning("init savegame with quarterhorse");
			HorseManager.AddHorse(HorseType.Quarterhorse);
		}

		if (IsProductAvailable(InAppType.Clydesdale))
		{
			Debug.LogWarning("init savegame with clydesdale");
			HorseManager.AddHorse(HorseType.Clydesdale);
		}

		if (IsProductAvailable(InAppType.Mustang))
		{
			Debug.LogWarning("init savegame with mustang");
			HorseManager.AddHorse(HorseType.Mustang);
		}

		if (IsProductAvailable(InAppType.Knabstrupper))
		{
			Debug.LogWarning("init savegame with knabstrupper");
			HorseManager.AddHorse(HorseType.Knabstrupper);
		}

		if (IsProductAvailable(InAppType.Unicorn))
		{
			Debug.LogWarning("init savegame with unicorn");
			HorseManager.AddHorse(HorseType.Unicorn);
		}

		if (IsProductAvailable(InAppType.Tinker))
		{
			Debug.LogWarning("init savegame with tinker");
			HorseManager.AddHorse(HorseType.Tinker);
		}

		GetSaveData().activeHorseSlot = 0;
		Save();
	}

	public static void ShowFarmOverview()
	{
		ShowRewardedVideoButton(SupersonicWrapper.RewardBasedAdAvailable());

		instance.menuController.HideIngameUi();
		LoadLevel(farmLevel);
	}

	public static void ShowFreerideSelection()
	{
		LoadLevel(rideselectionLevel);
	}

	public static void ShowOutdoorSelection()
	{
		LoadLevel(outdoorselectionLevel);
	}

	public static void ShowRidinghallSelection()
	{
		LoadLevel(ridinghallselectionLevel);
	}

	public static MenuController GetMenuController()
	{
		return instance.menuController;
	}

	public void UpdateCooldowns()
	{
		SaveData saveData = SaveGameHelper.GetSaveData();
		if (saveData == null || saveData.horses == null || saveData.horses.Length == 0)
		{
			return;
		}
		MinigameInfo[] minigames = HorseManager.GetHorse().minigames;

		float delta = Time.deltaTime * Time.timeScale;
		for (int i = 0; i < minigames.Length; ++i)
		{
			float cooldown = minigames[i].cooldownSeconds - delta;
			cooldown = Mathf.Max(0.0f, cooldown);
			minigames[i].cooldownSeconds = cooldown;
		}
	}

	private static void ResetCamera()
	{
		CameraControl cam = CameraControl.GetInstance();
		cam.ResetMoveTarget();
		cam.InstantlySetTarget(cam.moveTarget);
	}

	public static bool IsProductAvailable(InAppType _inAppType)
	{
		for (int i = 0; i < availableItems.Count; ++i)
		{
			if (availableItems[i] == _inAppType)
			{
				return true;
			}
		}
		return false;
	}

	public static bool IsPremiumVersion()
	{
		return m_IsPremiumVersion;
	}

	static void FixOrientation()
	{
		// Will call OnSceneOrientationChanged when changing orientations.
		ScreenOrientation dummy = Screen.orientation;
	}

	public static void SetRenderDistances()
	{
		// layer culling distances:
		float[] distances = new float[32];
		distances[LayerMask.NameToLayer("PropsSmall")] = 50;
		distances[LayerMask.NameToLayer("PropsLarge")] = 70;
		Camera.main.layerCullDistances = distances;
	}

	public static int GetGameProgress()
	{
		SaveData data = GetSaveData();
		if (data == null)
		{
			return 0;
		}
		int xp = GetSaveData().GetXp();
		int level = XP.GetLevelFromXp(xp);
		return level;
	}

	public void OnProductRestored(string _productId)
	{
		Debug.Log("inapp was restored: " + _productId + " (no tracking is done for this)");
	}

	public void OnProductPurchased(string _productId, bool _logFlurry)
	{
		Debug.Log("------------>------------>------------>------------>------------>------------>------------>------------>------------>------------>");
        if(_productId == "DiscountBundle")
        {
            m_IsPremiumVersion = true;
        }

		for (int i = 0; i < items.Length; i++)
		{
			if (items[i].id.CompareTo(_productId) == 0)
			{

				if (!availableItems.Contains(items[i].type))
				{

					availableItems.Add(items[i].type);
					Debug.Log("------------> " + items[i].type.ToString());

					if (_logFlurry == true)
					{
						FlurryHandler.LogEvent("InApps_Bought", "IAP", "IAP_" + items[i].type.ToString());

						string progress = Game.GetGameProgress().ToString();
						FlurryHandler.LogEvent("InApp_Level", "IAP_" + items[i].type.ToString() + "_Bought", progress);
                        FacebookWrapper.LogEvent("IAP", "IAP_" + items[i].type.ToString());
                    }
				}
				break;
			}
		}

		if (level is Stable)
		{
			(level as Stable).FinalizeQuickBuy(_productId);
			noBackAfterBuy = true;
		}
		else if (level is HouseSelection)
		{
			(level as HouseSelection).FinalizeQuickBuy(_productId);
			noBackAfterBuy = true;
		}
	}

	public void OnProductPurchasedWithCoins(string _productId, bool _logFlurry)
	{
		Debug.Log("------------>------------>------------>------------>------------>------------>------------>------------>------------>------------>");
		for (int i = 0; i < items.Length; i++)
		{
			if (items[i].id.CompareTo(_productId) == 0)
			{
				if (!availableItems.Contains(items[i].type))
				{

					availableItems.Add(items[i].type);
					Debug.Log("------------> " + items[i].type.ToString());

					if (_logFlurry == true)
					{
						FlurryHandler.LogEvent("InApps_Bought_with_horseshoe", "IAP", "IAP_" + items[i].type.ToString());

						string progress = Game.GetGameProgress().ToString();
						FlurryHandler.LogEvent("InApp_Level", "IAP_" + items[i].type.ToString() + "_Bought", progress);
                        FacebookWrapper.LogEvent("IAP", "IAP_" + items[i].type.ToString());
                    }
				}
				break;
			}
		}

		if (level is Stable)
		{
			(level as Stable).FinalizeQuickBuy(_productId);
			noBackAfterBuy = true;
		}
		else if (level is HouseSelection)
		{
			(level as HouseSelection).FinalizeQuickBuy(_productId);
			noBackAfterBuy = true;
		}
	}

	public int OnStoreGetCoins()
	{
		SaveData data = GetSaveData();
		return data != null ? data.GetMoney() : 0;
	}

	public void OnStoreSetCoins(int _new)
	{
		SaveData data = GetSaveData();
		if (data == null)
		{
			return;
		}
		data.SetMoney(_new);
		if (GetMenuController().isIngame)
		{
			Save();
		}
	}

	void OnStoreVisible(bool _visible)
	{
		storeVisible = _visible;

		NewsGUI.hide = _visible;

		instance.menuController.Hide(_visible);
		FocusManager.SetLocked(_visible);

		// Reset camera and level UI after store is closed (not on LoadLevel)
		if (_visible == false)
		{
			if (level != null && SaveGameHelper.GetSaveData() != null && Application.loadedLevel != 2)
			{
				if (noBackAfterBuy == true)
				{
					noBackAfterBuy = false;
					return;
				}

				HouseInside back2Main = level.GetComponent<HouseInside>();
				if (back2Main != null)
				{
					back2Main.OnBack();
				}
				else
				{
					ResetCamera();
				}
			}
		}
	}

	void OnLevelWasLoaded(int _level)
	{
		Debug.Log("Level " + Application.loadedLevelName + " loaded!");
		if (LightmapSettings.lightmaps == null)
		{
			Debug.Log("no lightmaps!");
		}
		else
		{
			for (int i = 0; i < LightmapSettings.lightmaps.Length; ++i)
			{
				if (LightmapSettings.lightmaps[i] != null)
				{
					if (LightmapSettings.lightmaps[i].lightmapColor != null)
					{
						if (String.IsNullOrEmpty(LightmapSettings.lightmaps[i].lightmapColor.name))
						{
							Debug.Log("Lightmap far (" + i + ") unknown");
						}
						else
						{
							Debug.Log("Lightmap far (" + i + ")" + LightmapSettings.lightmaps[i].lightmapColor.name);
						}
					}
					else
					{
						Debug.Log("Lightmap far (" + i + ") not set");
					}

					if (LightmapSettings.lightmaps[i].lightmapDir != null)
					{
						if (String.IsNullOrEmpty(LightmapSettings.lightmaps[i].lightmapDir.name))
						{
							Debug.Log("Lightmap near (" + i + ") unknown");
						}
						else
						{
							Debug.Log("Lightmap near (" + i + ")" + LightmapSettings.lightmaps[i].lightmapDir.name);
						}
					}
					else
					{
						Debug.Log("Lightmap near (" + i + ") not set");
					}
				}
				else
				{
					Debug.Log("Lightmap (" + i + ") is null");
				}
			}
		}

		if (LightmapSettings.lightProbes == null)
		{
			Debug.Log("no lightProbes!");
		}
		else
		{
			Debug.Log("lightProbes: " + LightmapSettings.lightProbes.name);
		}
	}

	public static void ShowRewardedAdd()
	{
		SupersonicWrapper.RewardBasedAdShow();
		ShowRewardedVideoButton(false);
		GetMenuController().musicTheme.FadeOut();
	}

	private static void ShowRewardedVideoButton(bool _show)
	{
		if (_show)
		{
			SaveData data = SaveGameHelper.GetSaveData();
			if (data != null && data.horses != null && data.horses[data.activeHorseSlot].energy < Horse.MAX_ENERGY)
			{
				Debug.Log("Rewarded Video: Game.OnRewardedVideoLoaded");
				IngameUI.ShowRewardedVideoButton(true);
			}
		}
		else
		{
			IngameUI.ShowRewardedVideoButton(false);
		}
	}

	public static void RequestRewardedAdd()
	{
		GetMenuController().musicTheme.FadeIn();
		if (OnlineTester.online == false)
		{
			Debug.Log("Rewarded Video: RequestRewardedAdd offline");
			return;
		}

		ShowRewardedVideoButton(false);

		SaveData data = SaveGameHelper.GetSaveData();
		if (data != null && data.horses != null && data.horses[data.activeHorseSlot].energy < 99)
		{
			SupersonicWrapper.RewardBasedAdRequest(OnRewardedVideoLoaded, OnRewardedVideoGetReward);
			ShowRewardedVideoButton(SupersonicWrapper.RewardBasedAdAvailable());
		}
	}

	public static void OnRewardedVideoLoaded(bool _loaded)
	{
		ShowRewardedVideoButton(_loaded);
	}

	public static void OnRewardedVideoGetReward(string _type, float _amount)
	{
		SaveData data = SaveGameHelper.GetSaveData();
		data.horses[data.activeHorseSlot].energy = Math.Min(99, data.horses[data.activeHorseSlot].energy + _amount);

        RequestRewardedAdd();
	}

	public static bool IsEaster()
	{
		DateTime now = DateTime.Now;
		if (DEBUG_EASTER_NOW)
		{
			now = new DateTime(2014, 4, 19);
		}

		if ( EasterRange(19, 4, 2014, now) || 
			 EasterRange( 4, 4, 2015, now) ||
			 EasterRange(26, 3, 2016, now) ||
			 EasterRange(15, 4, 2017, now) )
		{
			return true;
		}

		return false;
	}

	public static bool EasterRange(int _startDay, int _month, int _year, DateTime _d)
	{
		if ((_d.Day >= _startDay) && (_d.Day <= _startDay + numEasterDays - 1) && 
			(_d.Month == _month) && (_d.Year == _year))
		{
			return true;
		}

		return false;
	}

	private static Vector2 christmasRange = new Vector2(24, 26);

	public static bool IsChristmas()
	{
		DateTime now = DateTime.Now;
		if (DEBUG_XMAS_NOW)
		{
			now = new DateTime(2014, 12, (int)christmasRange.x);
		}

		if ((now.Month == 12) && (now.Day >= christmasRange.x) && (now.Day <= christmasRange.y))
		{
			return true;
		}

		return false;
	}

	public void AlertDialogCallback_1(string _value)
	{
		Debug.Log("AlertDialogCallback_1");

		#if UNITY_ANDROID
		PermissionRequester.requestPermission("android.permission.WRITE_EXTERNAL_STORAGE");
		#elif UNITY_IOS
		#endif
	}

	public void AlertDialogCallback_2(string _value)
	{
		Debug.Log("AlertDialogCallback_2");

#if UNITY_ANDROID
		PermissionRequester.goToSettings();
#elif UNITY_IOS
#endif
	}

	public static bool CheckPermissionsWarning_1()
	{
		if ((m_PermissionsGranted == true) || (m_IsPremiumVersion == true))
		{
			return true;
		}

		#if UNITY_ANDROID
		if (PermissionRequester.hasPermission("android.permission.WRITE_EXTERNAL_STORAGE") == false)
		{
			PermissionRequester.showAlertDialog("HorseWorld", LocaManager.GetString("PERMISSION_TEXT_1"), instance.gameObject.name, "AlertDialogCallback_1");
			m_PermissionsGranted = false;
		}
		else
		{
			m_PermissionsGranted = true;
		}

		return m_PermissionsGranted;
		#elif UNITY_IOS
		return true;
		#endif
	}

	public static bool CheckPermissionsWarning_2()
	{
		if ((m_PermissionsGranted == true) || (m_IsPremiumVersion == true))
		{
			return true;
		}

		#if UNITY_ANDROID
		if (PermissionRequester.hasPermission("android.permission.WRITE_EXTERNAL_STORAGE") == false)
		{
			PermissionRequester.showAlertDialog("HorseWorld", LocaManager.GetString("PERMISSION_TEXT_2"), instance.gameObject.name, "AlertDialogCallback_2");
			m_PermissionsGranted = false;
		}
		else
		{
			m_PermissionsGranted = true;
		}

		return m_PermissionsGranted;
		#elif UNITY_IOS
		return true;
		#endif
	}

	public static bool CheckPermissions()
	{
		if ((m_PermissionsGranted == true) || (m_IsPremiumVersion == true))
		{
			return true;
		}

		return false;
	}

	private static string PLAYER_PREF_MUSIC_MUTED = "GameIsMusicMuted";
	private static string PLAYER_PREF_SOUND_MUTED = "GameIsSoundMuted";

	public static void MuteMusic(bool _muted)
	{
		int i = _muted ? 0 : 1;
		PlayerPrefs.SetInt(PLAYER_PREF_MUSIC_MUTED, i);

		GetMenuController().musicTheme.Mute(_muted);
	}

	public static void MuteSound(bool _muted)
	{
		int i = _muted ? 0 : 1;
		PlayerPrefs.SetInt(PLAYER_PREF_SOUND_MUTED, i);

		SoundPlayer.Instance.Mute(_muted);
		AtmoSoundPlayer.SetEnabled(!_muted);

		SoundOptions.m_IsSoundMuted = _muted;
	}

	public static bool isMusicMuted()
	{
		return(PlayerPrefs.GetInt(PLAYER_PREF_MUSIC_MUTED, 1) == 0);
	}

	public static bool isSoundMuted()
	{
		return (PlayerPrefs.GetInt(PLAYER_PREF_SOUND_MUTED, 1) == 0);
	}
}
