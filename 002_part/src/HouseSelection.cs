/*
 * Runs the house-selection scene: when the camera settles on a house, that house's level loads, or
 * a store or locked message appears. Update fades an overlay by how far the camera is from
 * overview and, guarded by reachedHouse, calls OnReachedHouse once per arrival. CheckMessagePopups
 * runs on Start and when DecorationPopup closes. It queues intro messages, grants horses for
 * purchased products and shows the queue one popup at a time. House objects are hidden while the
 * in-game store is open and shown again two seconds after it closes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HouseSelection : Level {
	public House[] houses;
	public BoxCollider cameraArea;
	public GameObject saddleHouseLockGfx;
	private CameraControl cc;
	/// <summary>
	/// True once OnReachedHouse has run for the current camera stop; it is reset when the camera
	/// leaves full focus.
	/// </summary>
	private bool reachedHouse;	
	private List<string> queuedPopups = new List<string>();
	/// <summary>
	/// Set as soon as a hide or show starts, so Update does not start the same coroutine every
	/// frame; the house objects change only after the wait.
	/// </summary>
	private bool m_HouseClicksHidden = false;
	
	protected override void Start () {
		base.Start();
		FlurryHandler.LogEvent("enter_house_selection");
		
		reachedHouse = false;
		cc = CameraControl.GetInstance();
		cc.GetComponent<CameraMove>().cameraArea = cameraArea;
		AtmoSoundPlayer asp = GetComponentInChildren<AtmoSoundPlayer>();
		if (asp != null) {
			asp.SetActive(true);
		}
		
		CheckMessagePopups();
		
		Game.GetMenuController().musicTheme.FadeIn();
	}

	public IEnumerator HideHousesClick(bool _hide, float _waitTime)
	{
		m_HouseClicksHidden = _hide;
		yield return new WaitForSeconds(_waitTime);
		foreach(House h in houses)
		{
			h.gameObject.SetActive(!_hide);
		}
	}

	public void CheckMessagePopups() {
		Game.GetMenuController().ShowIngameUi();
		// The queue is cleared on each call, and the flags set below make the welcome and shop
		// messages appear once per save.
		queuedPopups.Clear();
		SaveData save = Game.GetSaveData();
		
		if(!save.hasSeenWelcomeMessage){
			queuedPopups.Add("WELCOME_MSG");
			save.hasSeenWelcomeMessage = true;
		} else if(!save.hasSeenShopMessage && save.GetMoney() > 0) {
			queuedPopups.Add("SADDLEHOUSE_SHOP_MSG");
			save.hasSeenShopMessage = true;
		}
		
		// A save with exactly one horse gets a second, free horse during this check.
		if(save.horses.Length == 1){
			HorseManager.AddHorse(HorseType.BigWhiteHorse);
			queuedPopups.Add("FREE_HORSE_ENABLED");
		}
		
		if(Game.IsPremiumVersion()){
			SupersonicWrapper.DeactivateSupersonic(true);
		}

		// Each purchased product whose horse is missing from the save gets that horse added; the
		// HasHorse check stops repeated calls from adding duplicates.
		if(Game.IsProductAvailable(InAppType.Pony) && !HorseManager.HasHorse(HorseType.PremiumPony)){
			Debug.LogWarning("adding pony to savegame");
			HorseManager.AddHorse(HorseType.PremiumPony);
		}
		if(Game.IsProductAvailable(InAppType.Appaloosa) && !HorseManager.HasHorse(HorseType.Appaloosa)){
			Debug.LogWarning("adding appaloosa to savegame");
			HorseManager.AddHorse(HorseType.Appaloosa);
		}
		if(Game.IsProductAvailable(InAppType.ShireHorse) && !HorseManager.HasHorse(HorseType.ShireHorse)){
			Debug.LogWarning("adding shirehorse to savegame");
			HorseManager.AddHorse(HorseType.ShireHorse);
		}
		if(Game.IsProductAvailable(InAppType.Clydesdale) && !HorseManager.HasHorse(HorseType.Clydesdale)){
			Debug.LogWarning("adding clydesdale to savegame");
			HorseManager.AddHorse(HorseType.Clydesdale);
		}
		if(Game.IsProductAvailable(InAppType.Quarterhorse) && !HorseManager.HasHorse(HorseType.Quarterhorse)){
			Debug.LogWarning("adding quarterhorse to savegame");
			HorseManager.AddHorse(HorseType.Quarterhorse);
		}
		if(Game.IsProductAvailable(InAppType.Mustang) && !HorseManager.HasHorse(HorseType.Mustang)){
			Debug.LogWarning("adding mustang to savegame");
			HorseManager.AddHorse(HorseType.Mustang);
		}
		if(Game.IsProductAvailable(InAppType.Knabstrupper) && !HorseManager.HasHorse(HorseType.Knabstrupper)){
			Debug.LogWarning("adding Knabstrupper to savegame");
			HorseManager.AddHorse(HorseType.Knabstrupper);
		}
		if(Game.IsProductAvailable(InAppType.Unicorn) && !HorseManager.HasHorse(HorseType.Unicorn)){
			Debug.LogWarning("adding Unicorn to savegame");
			HorseManager.AddHorse(HorseType.Unicorn);
		}
		if(Game.IsProductAvailable(InAppType.Tinker) && !HorseManager.HasHorse(HorseType.Tinker)){
			Debug.LogWarning("adding Tinker to savegame");
			HorseManager.AddHorse(HorseType.Tinker);
		}
		
		// The news popup shows only when no message is queued, and once per build version, because
		// the version is stored right away.
		if(queuedPopups.Count == 0 && save.lastSaveVersion != Options.getBuildVersion()){
			save.lastSaveVersion = Options.getBuildVersion();
			MenuController mc = Game.GetMenuController();
			mc.ShowPopup(PopupType.News);
		}
		
		StartCoroutine(ShowMessagePopups());
		if(Game.GetSaveData().saddleHouseUnlocked)
		{
			Debug.Log("hiding lock gfx on saddlehouse...");
			saddleHouseLockGfx.SetActive(false);
		}
	}
	
	private IEnumerator ShowMessagePopups(){
		// Removes later duplicates in place; j steps back after RemoveAt so the element that
		// shifted into slot j is checked too.
		for(int i=0; i<queuedPopups.Count-1; i++){
			for(int j=i+1; j<queuedPopups.Count; j++){
				if(queuedPopups[i] == queuedPopups[j]){
					queuedPopups.RemoveAt(j);
					j--;
				}
			}
		}
		Debug.Log("ShowMessagePopups: "+BrinozaUtils.ListToString(queuedPopups));
		MenuController mc = Game.GetMenuController();
		for(int i=0; i<queuedPopups.Count; i++){
			InfoTextPopup popup = InfoTextPopup.ShowPopup();
			popup.Setup(Portrait.Farm, queuedPopups[i]);
			// Waits until the menu controller reports no open popup before showing the next one,
			// so the messages appear in sequence.
			while(mc.GetPopup() != null) {
				yield return new WaitForSeconds(0.001f);
			}
		}
	}

	protected void Update() {
		if(!fadeFromBlackComplete || cc == null) return;

		// Restoring house clicks waits 2 seconds after the store closes. Hiding them again is
		// immediate.
		if(m_HouseClicksHidden && Store.IngameStoreUI.state != Store.IngameStoreUI.StoreState.store)
		{
			StartCoroutine(HideHousesClick(false, 2.0f));
		}
		else if(!m_HouseClicksHidden && Store.IngameStoreUI.state == Store.IngameStoreUI.StoreState.store)
		{
			StartCoroutine(((HouseSelection)Game.level).HideHousesClick(true, 0.0f));
		}

		// A house counts as reached only when focusAmount is at least 1, which means an overview
		// factor of 0 or less; anything less resets reachedHouse.
		float focusAmount = 1-cc.GetOverviewFactor();
		SetFadeAlpha(Mathf.Clamp01(focusAmount));
		if(focusAmount < 1){
			reachedHouse = false;
		} else {	
			if(!reachedHouse){
				House house = GetFocussedHouse();
				if(house != null){
					reachedHouse = true;
					OnReachedHouse(house);
				}
			} else {
				// After arrival, the overlay is held at 0 instead of following focusAmount.
				SetFadeAlpha(0);
			}
		}

	}
	
	
	/// <summary>
	/// Enters the focused house after a quick buy, then adds the pony, appaloosa and shire horse if
	/// their products are owned and the horses are missing.
	/// </summary>
	public void FinalizeQuickBuy(string _productId) {
		House house = GetFocussedHouse();
		if(house != null){
			FullscreenRect fs = gameObject.AddComponent<FullscreenRect>();
			fs.useOnGUI = true;
			OnReachedHouse(house);
		} else {
			Debug.LogError("no house is focussed, cannot enter the house after quick buy");
		}
		if(Game.IsProductAvailable(InAppType.Pony) && !HorseManager.HasHorse(HorseType.PremiumPony)){
			Debug.LogWarning("adding pony to savegame");
			HorseManager.AddHorse(HorseType.PremiumPony);
		}
		if(Game.IsProductAvailable(InAppType.Appaloosa) && !HorseManager.HasHorse(HorseType.Appaloosa)){
			Debug.LogWarning("adding appaloosa to savegame");
			HorseManager.AddHorse(HorseType.Appaloosa);
		}
		if(Game.IsProductAvailable(InAppType.ShireHorse) && !HorseManager.HasHorse(HorseType.ShireHorse)){
			Debug.LogWarning("adding shirehorse to savegame");
			HorseManager.AddHorse(HorseType.ShireHorse);
		}
	}
	
	
	private House GetFocussedHouse() {
		for(int i=0; i<houses.Length; i++) {
			House house = houses[i];
			CameraTarget target = house.GetComponent<CameraTarget>();
			// Returns the first house whose CameraTarget the camera is at, or null if there is
			// none.
			if(cc.IsAtTarget(target)) {
				return house;
			}
		}
		return null;
	}


	private bool OnReachedHouse(House _house){
		Debug.Log ("reached house: "+_house.levelName);
		// A house with no level sends the camera back to overview.
		if (_house.levelName == string.Empty) {
			Debug.LogError("this house has no level assigned");
			cc.Overview();
			return false;
		}
		
		MenuController mc = Game.GetMenuController();		
		InAppConnection inAppConn = _house.GetComponent<InAppConnection>();
		bool isRideSelection = IsRideSelection(_house);
		bool isOutdoorSelection = IsOutdoorSelection(_house);

		// A house with no InAppConnection, or whose product is owned, loads its level directly.
		if (IsPremiumAvailble(_house)) {
			Game.LoadLevel(_house.levelName);
			if (!isRideSelection) {
				//Rideselection has its own music
				mc.musicTheme.FadeOut();
			}
			return true;
		}
		
		
		// Ride and outdoor houses also open if any one of their required in-app products is owned.
		if(isOutdoorSelection || isRideSelection) {
			bool showPopup = true;
			InAppType[] requiredInApps = inAppConn.requiredInAppType;
			foreach(InAppType type in requiredInApps) {
				if (Game.IsProductAvailable(type)) {
					showPopup = false;
					break;
				}
			}
			if (!showPopup) {
				Game.LoadLevel(_house.levelName);
				return true;
			}
		}
		
		// The saddle house is matched by name and shows a locked notice instead of the store.
		if(_house.levelName == "_lvl_saddlehouse"){
			cc.Overview();
			mc.Notify(LocaManager.GetString("SADDLEHOUSE_LOCKED"));
		} else {
			ShowQuickBuyPopup(inAppConn);
		}
		return false;
	}
	
	
	private void ShowQuickBuyPopup(InAppConnection _conn) {
		Store.IngameStoreUI.Show(_conn.displayQuickBuyInAppID);
	}
	
	
	private bool IsPremiumAvailble(House _house) {
		InAppConnection conn = _house.GetComponent<InAppConnection>();
		if (conn == null) {
			// With no InAppConnection, the saddle house is always reported as unlocked, like any
			// other house without one.
			if(_house.levelName == "_lvl_saddlehouse"){
				bool unlocked = true;
				Debug.Log("checking saddlehouse. unlocked="+unlocked);
				return unlocked;
			}
			return true;
		}
		return Game.IsProductAvailable(conn.inAppType);
	}
	
	
	private bool IsRideSelection(House _house) {
		InAppConnection conn = _house.GetComponent<InAppConnection>();
		if ((conn != null) && conn.inAppType == InAppType.Pony) {
			Debug.Log("clicked house is rideselection");
			return true;
		}
		return false;
	}
	

	private bool IsOutdoorSelection(House _house) {
		InAppConnection conn = _house.GetComponent<InAppConnection>();
		if ((conn != null) && conn.inAppType == InAppType.Outdoor) {
			Debug.Log("clicked house is outdoorselection");
			return true;
		}
		return false;
	}
}
