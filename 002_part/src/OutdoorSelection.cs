/*
 * Shows ride-level icons inside a house: an owned product loads its level, and an unowned one
 * opens the store for it. The static levelSelected flag, reset on Start, blocks a second level
 * load after the first click. UpdateButtons gives each unowned icon the disabled texture in every
 * state.
 */
using UnityEngine;

public class OutdoorSelection : HouseInside {
	public static bool levelSelected;
	
	protected override void Start(){
		base.Start();
		MenuController mc = Game.GetMenuController();
		mc.musicTheme.FadeIn();
		levelSelected = false;
		UpdateButtons();
		FlurryHandler.LogEvent("enter_ride_selection");
	}
	
	
	public void OnIconClicked(EventInfo _info) {
		Debug.Log("clicked icon: "+_info.caller);
		House house = _info.caller.GetComponent<House>();
		// Clicks on objects without a House component are ignored.
		if (house != null && !levelSelected) {
			InAppConnection conn = _info.caller.GetComponent<InAppConnection>();
			bool hasProduct = Game.IsProductAvailable(conn.inAppType);
			if (hasProduct) {
				Debug.Log("load level: "+house.levelName);
				levelSelected = true;
				Game.LoadLevel(house.levelName);
				MenuController mc = Game.GetMenuController();
				mc.musicTheme.FadeOut();
			} else {
				// Opens the store by the icon's inAppID, a separate field from the inAppType
				// checked above.
				Store.IngameStoreUI.Show(conn.inAppID);
			}
		}
	}
	
	private void UpdateButtons() {
		InAppConnection[] conns = GetComponentsInChildren<InAppConnection>();
		for(int i=0; i<conns.Length; i++) {
			UIButton btn = conns[i].GetComponent<UIButton>();

			bool hasProduct = Game.IsProductAvailable(conns[i].inAppType);
			if (!hasProduct) {
				btn.textureIdle = btn.textureDisabled;
				btn.texturePressed = btn.textureDisabled;
				btn.textureSelected = btn.textureDisabled;
			}
			btn.SetState(ButtonState.Idle);
		}
	}
}
