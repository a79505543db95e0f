/*
 * Shows the deco shop as a scrollable list filtered by tab and lets the user buy items from it.
 * SetTab stores the old tab's scroll position in PlayerPrefs, restores the new tab's position and
 * rebuilds the list. A purchase goes through DecoManager.BuyDeco, deducts the price, saves and
 * rebuilds the current tab. On destroy it records the highest deco id as known, so items stop
 * being flagged as new, and asks HouseSelection to recheck its popups.
 */
using UnityEngine;

public class DecorationPopup : AdScrollableList, IPurchasableListPopup {
	public PurchasableListElement prefab;
	private DecoTab tab;
	
	protected void Start() {
		SetTab(DecoTab.SaddleCloth);
	}
	
	
	private void SetTab(DecoTab _tab) {
		// Deselects the old tab's button before selecting the new one; on the first call, tab
		// still holds its default value.
		SetTabSelected((int)tab, false);
		SetTabSelected((int)_tab, true);
		//backup current scroll region:
		PlayerPrefs.SetFloat(gameObject.name+"_scrollBackup_"+tab.ToString(), scroll);
		//grab the scroll region for the new tab:
		scroll = PlayerPrefs.GetFloat(gameObject.name+"_scrollBackup_"+_tab.ToString());
		
		tab = _tab;

		ClearList();
		AddItems();
	}
	
	
	private void AddItems() {
		AddNewsBanner();
		DecoItem[] decoItems = DecoManager.decoItems;
		int highestKnownId = Game.GetSaveData().highestKnownDecoId;
		// Iterates from last to first, so items later in the registry appear higher in the list.
		for(int i=decoItems.Length-1; i>=0; i--) {
			DecoItem deco = decoItems[i];
			if (tab != DecoTab.All && deco.tab != tab) {
				continue;
			}
			// Only pony and appaloosa in-app items are marked unavailable here; items with other
			// in-app types stay available.
			bool isAvailable = true;
			if ((deco.decoType == DecoItem.DecoType.UnlockByPonyInapp) && !Game.IsProductAvailable(InAppType.Pony)) {
				isAvailable = false;
			} else if ((deco.decoType == DecoItem.DecoType.UnlockByAppaloosaInapp) && !Game.IsProductAvailable (InAppType.Appaloosa)) {
				isAvailable = false;			
			}
			
			PurchasableListElement e = AddElement(prefab) as PurchasableListElement;
			SaveData save = Game.GetSaveData();
			bool ownsDeco = DecoManager.OwnsDeco(deco);
			// An id above the highest one saved as known marks the element as new.
			bool isNew = deco.id > highestKnownId;
			e.Setup((int)deco.tab, deco, ownsDeco, save.GetMoney(), isNew, isAvailable);
		}
	}
	
	
	public void OnClickedTab(EventInfo _info) {
		DecoTab tab = (DecoTab)_info.userData.intData;
		SetTab(tab);
	}
	
	private void SetTabSelected(int _tab, bool _selected) {
		EventListener[] listeners = GetComponentsInChildren<EventListener>();
		foreach(EventListener l in listeners) {
			if (l.userData.intData == _tab && l.callback == "OnClickedTab") {
				UIButton btn = l.GetComponent<UIButton>();
				btn.SetSelected(_selected);
				return;
			}
		}
	}
	
	
	public void OnElementClicked(int _type, PurchasableItem _item, PurchasableListElement _element) {
		SaveData save = Game.GetSaveData();		
		DecoManager.BuyDeco((DecoItem)_item);		
		save.AddMoney(-_item.price);
		save.hasPurchasedDecoItem = true;
		Game.Save();
		SoundPlayer.Instance.Play(ESound.ButtonClick);
		SetTab(tab);
	}


	protected override void Awake() {
		ClipCameraPlanes();
	}

	
	protected override void OnDestroy() {
		UndoClip();
		
		if (Game.GetSaveData() != null) {
			Game.GetSaveData().highestKnownDecoId = DecoManager.GetMaxDecoId();
			Game.Save();
		}
		if (Game.level != null) {
			HouseSelection hs = Game.level.GetComponent<HouseSelection>();
			if (hs != null) {
				hs.CheckMessagePopups();
			}
		}
	}
}
