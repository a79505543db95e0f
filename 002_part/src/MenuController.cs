/*
 * Routes menu button clicks and the Android back key, and owns the single active popup. ShowPopup
 * closes any other popup before OpenPopup loads a prefab from Resources by type name, parents it
 * under uiPopups, plays its show animations, and may hide the in-game UI and pause time.
 * ClosePopup undoes those effects and destroys the popup; because it is static, it works through
 * the instance the constructor stores. isIngame selects which UI tree Hide restores and how the
 * back key is handled.
 */
using UnityEngine;
using System.Collections;

public class MenuController : MonoBehaviour {

	public GameObject uiMenu;
	public GameObject uiIngame;
	public GameObject uiPopups;
	
	private IngameUI ingameUi;
	private Popup popup;

	/// <summary>
	/// Each construction overwrites this field. The static ClosePopup, and every path that calls
	/// it, depends on it.
	/// </summary>
	private static MenuController instance;

	public bool isIngame;
	[HideInInspector] public MusicTheme musicTheme;

	public MenuController() {
		instance = this;
	}

	protected void Awake() {
		ingameUi = uiIngame.GetComponent<IngameUI>();
		BrinozaUtils.SetActiveRecursively(uiIngame, false);
		BrinozaUtils.SetActiveRecursively(uiMenu, false);
		musicTheme = GetComponent<MusicTheme>();
	}

	/// <summary>
	/// A button is handled only if Game.CheckPermissionsWarning_1 returns true. Buttons are told
	/// apart by GameObject name, so a renamed button falls through to the unknown-button warning.
	/// </summary>
	public void OnUpdateMenu(EventInfo _info) {
		
		if(Game.CheckPermissionsWarning_1()) {
			
			GameObject go = _info.caller.gameObject;
			switch(go.name) {
				case "PlayButton":
					// The play button acts only while the cross-promo button is visible. It then
					// opens the load-and-save popup and locks and hides the store start button.
					if(CrossPromoWrapper.isButtonVisible()) {
						LogPlayButton();
						ShowPopup(PopupType.LoadAndSave);
						Store.IngameStoreUI.LockStartButton(true);
						Store.IngameStoreUI.ShowStartButton(false);
						CrossPromoWrapper.Show(false);
					}
					break;
				case "HomeButton":
					print("back to main menu clicked");
					GoHome();
					break;
				case "ShopButton":
					FlurryHandler.LogEvent("ShopButton");
					ShowPopup(PopupType.Shop);
					CrossPromoWrapper.Show(false);
					break;
				case "BackToFarmButton":
				case "ShittyHackCloseButton":
					GoBackInLevel();
					break;
				case "AchievementButton":
					FlurryHandler.LogEvent("AchievementButton");
					// The click is counted before the popup opens; ClickScreenAchievement reads
					// this counter.
					Game.GetSaveData().achievementData.numClickedAchievementButton++;
					ShowPopup(PopupType.Achievements);
					break;
				case "DecoShopButton":
					FlurryHandler.LogEvent("DecoShopButton");
					Game.LoadLevel("_lvl_saddlehouse");
					break;
				// Clicks do nothing here, but listing the name keeps it out of the unknown-button
				// warning.
				case "DiscountButton":
					break;
				case "BuyDiscountButton":
					ClosePopup();
					Store.IngameStore.OnBuy("DiscountBundle", false);
					break;
				case "StoreButton":
					Store.IngameStoreUI.Show();
					break;
				case "StableStoreButton":
					Store.IngameStoreUI.Show();
					(Game.level as Stable).OnOpenStore();
					break;
				case "RewardedVideo":
					Game.ShowRewardedAdd();
					break;
				case "OptionsButton":
					Options.OpenOptions();
					break;
					
				default:
					Debug.LogWarning("unknown menu button clicked");
					break;
			}
		}
	}

	/// <summary>
	/// Returns true only when the current level has a HouseInside component and its OnBack ran.
	/// Update uses the result to decide whether the back key was consumed.
	/// </summary>
	private bool GoBackInLevel() {
		if(Game.level != null) {
			HouseInside inside = Game.level.GetComponent<HouseInside>();
			if(inside != null) {
				inside.OnBack();
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Saving comes before stopping, because SaveGameHelper.Save writes nothing when this
	/// controller is not in game.
	/// </summary>
	private void GoHome() {
		Game.Save();
		Game.StopPlaying();
	}

	public void ShowIngameUi() {
		BrinozaUtils.SetActiveRecursively(uiIngame, true);
	}

	public void HideIngameUi() {
		BrinozaUtils.SetActiveRecursively(uiIngame, false);
	}

	/// <summary>
	/// Enters game mode with both UI trees hidden; ShowIngameUi must be called separately to reveal
	/// the in-game UI.
	/// </summary>
	public void HideMainMenu() {
		isIngame = true;
		BrinozaUtils.SetActiveRecursively(uiMenu, false);
		BrinozaUtils.SetActiveRecursively(uiIngame, false);
		gameObject.SetActive(true);
	}

	public void ShowMainMenu() {
		Game.CheckPermissionsWarning_1();
		isIngame = false;
		BrinozaUtils.SetActiveRecursively(uiMenu, true);
		BrinozaUtils.SetActiveRecursively(uiIngame, false);
		ShowPopup(PopupType.MainMenu);
		musicTheme.FadeIn();
	}

	/// <summary>
	/// Hiding turns off both trees and the popup. Unhiding restores only the tree that isIngame
	/// selects, plus any current popup.
	/// </summary>
	public void Hide(bool _hide) {
		if(_hide) {
			BrinozaUtils.SetActiveRecursively(uiMenu, false);
			BrinozaUtils.SetActiveRecursively(uiIngame, false);
			if(popup != null) {
				popup.gameObject.SetActive(false);
			}
		} else {
			BrinozaUtils.SetActiveRecursively(uiMenu, !isIngame);
			BrinozaUtils.SetActiveRecursively(uiIngame, isIngame);
			if(popup != null) {
				popup.gameObject.SetActive(true);
			}
		}
	}

	public Popup GetPopup() {
		return popup;
	}

	public void ShowPopup(PopupType _type) {
		ShowPopup(_type, PopupBehavior.SkipIfAlreadyPresent);
	}

	/// <summary>
	/// A different type, or no popup at all, always replaces the current popup; for the same type,
	/// _behavior picks skip, reopen or close. Example: requesting Shop while Shop is open with the
	/// default SkipIfAlreadyPresent does nothing.
	/// </summary>
	public void ShowPopup(PopupType _type, PopupBehavior _behavior) {
		bool newPopup = (popup == null) || popup.type != _type;
		if(newPopup) {
			ClosePopup();
			OpenPopup(_type);
		} else {
			switch(_behavior) {
				case PopupBehavior.SkipIfAlreadyPresent:
					print("skipping popup request, popup is already active");
					break;
				case PopupBehavior.ReopenIfAlreadyPresent:
					print("reopening the popup, even though it was already present");
					ClosePopup();
					OpenPopup(_type);
					break;
				case PopupBehavior.CloseIfAlreadyPresent:
					print("popup already there, closing it");
					ClosePopup();
					break;
			}
		}
	}

	/// <summary>
	/// Walks every Highlight under the current level, including inactive ones, and toggles its text
	/// object. On activation, the first UITextField under that object is re-enabled too.
	/// </summary>
	private static void SetHighlightTextsActive(bool _active) {
		if(Game.level == null) {
			return;
		}
		
		Highlight[] highlights = Game.level.GetComponentsInChildren<Highlight>(true);
		for(int i = 0; i < highlights.Length; i++) {
			GameObject go = highlights[i].uitext.gameObject;
			go.SetActive(_active);
			if(_active) {
				UITextField txt = go.GetComponentInChildren<UITextField>();
				txt.enabled = _active;
			}
		}
	}

	private Popup GetPopupPrefab(PopupType _type) {
		// The prefab must be at Resources/popups/Popup<TypeName>, for example "popups/PopupShop"
		// for PopupType.Shop.
		string resPath = "popups/Popup" + _type.ToString();
		GameObject popupPrefab = (GameObject)Resources.Load(resPath);
		if(popupPrefab != null) {
			return popupPrefab.GetComponent<Popup>();
		}
		Debug.LogError("popup prefab file not found: " + _type);
		
		return null;
	}

	/// <summary>
	/// Only logs when no popup is open. The time scale is set from pauseOnClose rather than
	/// restored, so a popup with pauseOnClose leaves the game paused even if it never paused on
	/// open.
	/// </summary>
	public static void ClosePopup() {
		if(instance.popup == null) {
			Debug.Log("no popup to close");
			return;
		}
		
		//fix needed for bug in news system. should be correctly fixed by GUI Manager
		if(instance.popup.type == PopupType.Achievements || instance.popup.type == PopupType.Decoration) {
			News.NewsSystem.ReleaseImages();
		}

		Debug.Log("close popup: " + instance.popup.gameObject.name);

		//highligths reactivated
		SetHighlightTextsActive(true);
		
		if(instance.popup.hideIngameMenuWhenOpen && instance.isIngame) {
			BrinozaUtils.SetActiveRecursively(instance.uiIngame, true);
			// Sends an Update message to every component in the re-enabled in-game UI, so it
			// refreshes at once rather than on the next frame.
			instance.uiIngame.BroadcastMessage("Update");
			RidingHorse horse = (RidingHorse)FindObjectOfType(typeof(RidingHorse));
			if(horse != null) {
				horse.SetUiVislble(true);
			}
		}

		if(instance.popup.pauseOnClose) {
			Time.timeScale = 0;
		} else {
			Time.timeScale = 1;
		}
		
		// Blocking rects are disabled first because Unity's Destroy only takes effect at the end
		// of the frame.
		instance.popup.DisableBlockingRects();
		try {
			Destroy(instance.popup.gameObject);
		} catch {
			Debug.LogError("error destroying popup!!!");
		}
		
		// The field is cleared at once, so ShowPopup and the back-key handling see no popup even
		// before the object is gone.
		instance.popup = null;
	}

	/// <summary>
	/// If a Notify popup is already open it is reused; the first UITextField under the popup
	/// receives the text.
	/// </summary>
	public void Notify(string _text) {
		ShowPopup(PopupType.Notify);
		UITextField textField = popup.gameObject.GetComponentInChildren<UITextField>();
		textField.SetText(_text);
	}

	/// <summary>
	/// _callback names a method on _target that is bound to the popup's ContinueButton.
	/// </summary>
	public void Notify(string _text, GameObject _target, string _callback) {
		Notify(_text);
		UIButton.SetButtonListener(popup.gameObject, "ContinueButton", _target, _callback);
	}

	public void Confirm(string _text, GameObject _target, string _callbackYes, string _callbackNo) {
		ShowPopup(PopupType.Confirm);
		UITextField textField = popup.gameObject.GetComponentInChildren<UITextField>();
		textField.SetText(_text);
		
		// An empty callback name leaves that button without a listener set here.
		if(_callbackYes != string.Empty) {
			UIButton.SetButtonListener(popup.gameObject, "YesButton", _target, _callbackYes);
		}
		if(_callbackNo != string.Empty) {
			UIButton.SetButtonListener(popup.gameObject, "NoButton", _target, _callbackNo);
		}
	}

	/// <summary>
	/// The back key is consumed by the first matching case, in this order: parental popup, news
	/// view, in-game back button, open popup, camera fade, then the farm selection returning home.
	/// </summary>
	protected void Update() {
		// android back key (ESC)
		if(Input.GetKeyDown(KeyCode.Escape)) {
			Debug.Log("Android back key (escape)");

			FlurryHandler.LogEvent("AndroidBackButton");
			
			//hide parental popup 
			if(NewsGUI.state == News.GuiState.popup) {
				Debug.Log("hide parental popup by back button");
				NewsGUI.OnCloseParentalPopup(News.GuiState.start);
				return;
			}
			
			//hide news view
			if(NewsGUI.state == News.GuiState.news) {
				Debug.Log("hide news by back button");
				NewsGUI.SetState(News.GuiState.start);
				return;
			}
			
			// The back button counts as visible if either the back-to-farm or the close button is
			// active. GoBackInLevel still has to succeed for the key to be consumed.
			bool goBackButtonVisible = ingameUi.backToFarmButton.gameObject.activeInHierarchy || ingameUi.hackCloseButton.gameObject.activeInHierarchy;
			//trigger BackToFarmButton action
			if(isIngame && goBackButtonVisible && GoBackInLevel()) {
				Debug.Log("triggered back button in level by android back button");
				return;
			}


			// close popup if one is open
			if(popup != null) {
				// In the main menu, back on the main-menu popup quits the app unless cross-promo
				// is open (which is only logged) or the store is open (which is closed). Any other
				// menu popup returns to the main-menu popup.
				if(!isIngame) {
					if(popup.type == PopupType.MainMenu) {
						if(CrossPromoWrapper.isCrossPromoOpen()) {
							Debug.Log("Crosspromo should close");
						}
						else if(Game.storeVisible) {
							Store.IngameStoreUI.Close();
						} else {
							Debug.Log("quit app by back button");
							Application.Quit();
						}
					} else {
						Debug.Log("close popup in menu and open the mainmenu popup again");
						ClosePopup();
						OpenPopup(PopupType.MainMenu);
					}
				} else {
					if(popup.type == PopupType.InfoText) {
						Debug.Log("continue button on infotext popup");
						popup.GetComponent<InfoTextPopup>().OnCloseSelf(null);
					}
					else if(popup.type == PopupType.QuickBuy && !(Game.level is Stable)) {
						Debug.Log("back button when quickbuy popup is open");
						Camera.main.GetComponent<CameraControl>().Overview();
						ClosePopup();
					}
					else {
						Debug.Log("close popup by back button");
						ClosePopup();
					}
				}
				// Any open popup consumes the key, even when the only action taken was a log line.
				return;
			}
			
			//skip camera fade
			CameraControl cameraControl = Camera.main.GetComponent<CameraControl>();
			if(cameraControl != null && cameraControl.nextTarget != null) {
				Debug.Log("skipping camera fade by back button");
				cameraControl.SkipFade();
				return;
			}
			
			//open main menu from farm select
			if(isIngame && Game.level != null && Game.level.GetComponent<HouseSelection>() != null) {
				Debug.Log("back button in farm: go back to mainmenu");
				GoHome();
				return;
			}
		}
		//Menu button log
		if(Input.GetKeyDown(KeyCode.Menu)) {
			FlurryHandler.LogEvent("AndroidMenuButton");
		}
	}

	private static void LogPlayButton() {
		// The event is logged only while this PlayerPrefs flag is not 1; setting it afterwards
		// stops later clicks from logging it again.
		if(PlayerPrefs.GetInt("AdjustIo_First_PlayButton") != 1) {
			Debug.Log("adjust io first play button click");
			RenvefenAdjustIo.LogCustomEvent("StartScreen_PlayButton");
			PlayerPrefs.SetInt("AdjustIo_First_PlayButton", 1);
		}
	}

	private void ResetAnimation(GameObject _obj) {
		UIAnimation[] animations = _obj.GetComponentsInChildren<UIAnimation>();
		for(int i = 0 ; i < animations.Length ; i++) {
			animations[i].Reset();
		}
	}
	
	private void SkipUIAnimation(GameObject _obj) {
		UIAnimation[] animations = _obj.GetComponentsInChildren<UIAnimation>();
		for(int i = 0 ; i < animations.Length ; i++) {
			animations[i].Skip();
		}
	}

	private void PlayAnimation(GameObject _obj, bool _show) {
		UIAnimation[] animations = _obj.GetComponentsInChildren<UIAnimation>();
		foreach(UIAnimation ani in animations) {
			if(_show) {
				ani.Show();
			} else {
				ani.Hide();
			}
		}
	}

	/// <summary>
	/// Returns the largest moveTimeSeconds among the object's UIAnimation components, or 0 when it
	/// has none. Example: 0.3 and 0.5 give 0.5.
	/// </summary>
	private float GetLongestAnimationTime(GameObject _obj) {
		float longestAnimationTime = 0;
		UIAnimation[] animations = _obj.GetComponentsInChildren<UIAnimation>();
		for(int i = 0 ; i < animations.Length ; i++) {
			float animationTime = animations[i].moveTimeSeconds;
			longestAnimationTime = Mathf.Max(longestAnimationTime, animationTime);
		}

		return longestAnimationTime;
	}

	/// <summary>
	/// Runs as a coroutine so the hide animations can finish before the popup is destroyed.
	/// </summary>
	public void OnClosePopup(EventInfo _info) {
		StartCoroutine(OnClosePopupDelayed(_info));
	}
	
	/// <summary>
	/// Assumes a popup is open, since popup is read immediately.
	/// </summary>
	IEnumerator OnClosePopupDelayed(EventInfo _info) {
		float fadeTime = GetLongestAnimationTime(popup.gameObject);
		PlayAnimation(popup.gameObject, false);
		// Real time, as the animations run, so a popup that paused the game still closes.
		float start = Time.realtimeSinceStartup;
		while(Time.realtimeSinceStartup - start < fadeTime) {
			yield return null;
		}
		ClosePopup();

		// Back in the menu, the main-menu popup reappears after any other popup closes.
		if(uiMenu.gameObject.activeInHierarchy) {
			ShowPopup(PopupType.MainMenu);
		}
	}

	/// <summary>
	/// Unlike ShowPopup, this does not close the current popup first, and the popup field is
	/// overwritten, so callers close the old one beforehand.
	/// </summary>
	private void OpenPopup(PopupType _type) {
		Popup prefab = GetPopupPrefab(_type);
		if(prefab == null) {
			Debug.LogError("popup not found: " + _type);
			return;
		}
		
		// In the menu, the main-menu popup shows cross-promo and the start button, while any other
		// popup deactivates the news system.
		if(!isIngame) {
			if(_type == PopupType.MainMenu) {
				CrossPromoWrapper.Show(true);
				Store.IngameStoreUI.LockStartButton(false);
				Store.IngameStoreUI.ShowStartButton(true);
			} else {
				News.NewsSystem.Deactivate();
			}
		}

		GameObject go = Instantiate(prefab.gameObject);
		popup = go.GetComponent<Popup>();
		popup.gameObject.transform.parent = uiPopups.transform;

		PlayAnimation(popup.gameObject, true);
		
		if(popup.hideIngameMenuWhenOpen) {
			BrinozaUtils.SetActiveRecursively(uiIngame, false);
			RidingHorse horse = (RidingHorse)FindObjectOfType(typeof(RidingHorse));
			if(horse != null) {
				horse.SetUiVislble(false);
			}
		}
		// Without pauseOnOpen, the current time scale is left untouched.
		if(popup.pauseOnOpen) {
			Time.timeScale = 0;
		}
		
		// Ends any camera drag in progress, so a gesture begun before the popup does not keep
		// moving the camera.
		CameraMove cam = Camera.main.GetComponent<CameraMove>();
		if(cam != null) {
			cam.ResetDelta();
			cam.EndDrag();
		}
		
		//deactivate highlight texts in champ houses / stable
		SetHighlightTextsActive(false);
	}
}
