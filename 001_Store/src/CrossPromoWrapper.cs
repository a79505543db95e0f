/*
 * Configures and starts the CrossPromo module for the Google platform and ties its focus lock to
 * the game's FocusManager, the HUD and the store start button. Init picks the first config for
 * that platform whose full flag is off, fills the options with fonts, localized texts, callbacks
 * and a save path, and initializes the module only if a config matched. The module then calls
 * OnRequestLock and OnReleaseLock to open and close, which set the open flag, focus lock, HUD
 * state and store button. The static Show and query methods use the instance stored by the
 * constructor.
 */
using UnityEngine;
using CrossPromo;
using PlatformID = CrossPromo.PlatformID;
using System;
using UnityEngine.EventSystems;
using System.IO;

public class CrossPromoWrapper : MonoBehaviour {

	/// <summary>
	/// Init uses only entries whose platform matches and whose full flag is false.
	/// </summary>
	[Serializable]
	public class PlatformConfig
	{
		public string id;
		public PlatformID platform;
		public bool full;
		public string appID;
		public bool parental;
	}

	public delegate void OnLockedDelegateCrossPromo();
	public delegate void OnLockedDelegateHUD(bool _locked);

	public PlatformConfig[] configs;
	public Font font;
	public Font fontCounter;

	/// <summary>
	/// Appended to the save directory chosen in Init.
	/// </summary>
	public string nameSaveFile = "crosspromo.sav";

	public string urlFacebookBrowser;
	public string urlFacebookApp;

	private bool m_ButtonVisible = false;
	private bool m_CrossPromoOpen = false;

	/// <summary>
	/// Must be assigned before Init runs, because Init copies it into the module options.
	/// </summary>
	public StandardDelegate onButtonClickCallback = null;
	/// <summary>
	/// Receives true when the module locks focus or regains it, and false on release.
	/// </summary>
	public static OnLockedDelegateHUD onLockedHUD = null;
	/// <summary>
	/// Stored by OnRequestLock so that OnGetFocus can invoke it again.
	/// </summary>
	private StandardDelegate onLockedCrossPromo = null;

	private static CrossPromoWrapper instance;

	public CrossPromoWrapper()
	{
		instance = this;
	}

	// Use this for initialization
	public void Start () 
	{
		Init();
	}

	public void Init()
	{
		bool found = false;

		m_ButtonVisible = false;
		m_CrossPromoOpen = false;

		CrossPromo.Options options = new CrossPromo.Options ();
		options.platform = PlatformID.google;

		// With configs {google, full}, then {google, not full, appID "x"}, the first is skipped
		// and "x" is used.
		for( int i = 0; i < configs.Length; i++ )
		{
			if( configs[i].platform != options.platform )
				continue;

			if( configs[i].full )
				continue;

			options.id = configs[i].appID;
			options.parentalMode = configs[i].parental;
			found = true;
			break;
		}

		options.fontStartButton = font;
		options.fontStartButtonCounter = fontCounter;
		options.fontTitleBanner = fontCounter;
		options.fontParentPopup = font;
		options.fontParentButton = font;
		options.fontParentCounter = font;

		options.textStartButton = LocaManager.GetString("BUTTON_NEWS");
		options.textTitleBanner = LocaManager.GetString("NEWS_HEADER");
		options.textParentPopup = LocaManager.GetString("PARENTAL_INFO");
		options.textParentButton = LocaManager.GetString("PARENTAL_CONFIRM");

		options.refreshInterval = 300;

		options.language = LocaManager.GetLocale ();

		options.requestFocusCallback = new RequestFocusDelegate (OnRequestLock);
		options.releaseFocusCallback = new ReleaseFocusDelegate (OnReleaseLock);

		options.onButtonClickCallback = onButtonClickCallback;

		options.urlFacebookBrowser = urlFacebookBrowser;
		options.urlFacebookApp = urlFacebookApp;

		options.fadeMode = false;

		// In the editor the save file goes into a Savegames folder beside the Assets folder,
		// created if missing; on devices it goes under persistentDataPath.
		if (Application.isEditor) {
			options.pathSaveFile = Application.dataPath + "/../Savegames/";

			if (!Directory.Exists (options.pathSaveFile))
				Directory.CreateDirectory (options.pathSaveFile);

			options.pathSaveFile += nameSaveFile;
		} else
			options.pathSaveFile = Application.persistentDataPath + "/" + nameSaveFile;

		if(found)
		{
			CrossPromo.CrossPromo.Init(options);
			CrossPromo.CrossPromo.SetState(State.start);
		} else
		{
			// Without a match the module is neither initialized nor started; only an error is
			// logged.
			Debug.LogError ("CrossPromoWrapper: no suitable config found for " + options.platform);
		}
	}

	/// <summary>
	/// Order: store the module callback, lock focus, tell the HUD, invoke the callback, then hide
	/// the store start button.
	/// </summary>
	public void OnRequestLock(StandardDelegate _callback)
	{
		onLockedCrossPromo = _callback;
		m_CrossPromoOpen = true;

		FocusManager.SetLocked (true);

		if (onLockedHUD != null)
			onLockedHUD (true);

		if (onLockedCrossPromo!=null)
			onLockedCrossPromo();

		Store.IngameStoreUI.ShowStartButton (false);
	}

	public void OnGetFocus()
	{
		// Repeats the HUD lock and the stored callback without touching the open flag or
		// FocusManager.
		if (onLockedHUD != null)
			onLockedHUD (true);

		if (onLockedCrossPromo!=null)
			onLockedCrossPromo();
	}

	/// <summary>
	/// The stored callback is kept, so a later OnGetFocus still invokes it.
	/// </summary>
	public void OnReleaseLock()
	{
		if (onLockedHUD != null)
			onLockedHUD (false);
		
		m_CrossPromoOpen = false;

		FocusManager.SetLocked (false);

		Store.IngameStoreUI.ShowStartButton (true);
	}

	public static void Show(bool _show)
	{
		// True restores the start state and false hides; the flag set here is the only source for
		// isButtonVisible, which Init resets to false.
		CrossPromo.CrossPromo.SetState (_show ? CrossPromo.State.start : CrossPromo.State.hide );
		instance.m_ButtonVisible = _show;
	}

	public static bool isButtonVisible()
	{
		return instance.m_ButtonVisible;
	}

	public static bool isCrossPromoOpen()
	{
		return instance.m_CrossPromoOpen;
	}
}
