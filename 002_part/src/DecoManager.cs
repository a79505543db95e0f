/*
 * Keeps a static registry of the DecoItems under this object and answers ownership,
 * default-equipment and highest-id queries from it. Awake fills the array, so the static methods
 * need it to have run first; before that, decoItems is null. An item counts as owned according to
 * its unlock type. Default and free items are always owned, in-app types use
 * Game.IsProductAvailable, and any other item is looked up in the save's purchasedDecoIds. BuyDeco
 * adds one slot to that list per purchase.
 */
using UnityEngine;



public class DecoManager : MonoBehaviour {
	public static DecoItem[] decoItems;
	
	protected void Awake() {
		decoItems = GetComponentsInChildren<DecoItem>();
		//check for duplicates
		for(int i=0; i<decoItems.Length; i++) {
			int id = decoItems[i].id;
			if (id == 0){
				continue;
			}
			for(int j=0; j<i; j++) {
				if (decoItems[j].id == id) {
					Debug.LogError("DecoItem.id: "+id+" already found!");
				}
			}
		}
	}


	public static int GetMaxDecoId(){
		// Starting at -1 means an empty registry returns -1.
		int maxId = -1;
		for(int i=0; i<decoItems.Length; i++) {
			if (decoItems[i].id > maxId) {
				maxId = decoItems[i].id;				
			}
		}
		return maxId;
	}
	
	
	public static int[] GetDefaultEquipment(Horse _horse) {
		bool premiumPony = (_horse.horseType == HorseType.PremiumPony);
		// There is one slot per tab, indexed by the tab's enum value, and a tab with no matching
		// item stays 0. If several items match one tab, the last one in the array wins.
		int[] equipment = new int[5];//amount of deco tabs
		for(int i=0; i<decoItems.Length; i++){
			DecoItem deco = decoItems[i];
			// A premium pony gets the pony in-app items as its defaults instead of the DefaultItem
			// set.
			if (premiumPony && deco.decoType == DecoItem.DecoType.UnlockByPonyInapp) {
				equipment[(int)deco.tab] = deco.id;
			} else if (!premiumPony && deco.decoType == DecoItem.DecoType.DefaultItem) {
				equipment[(int)deco.tab] = deco.id;
			}
		}
		Debug.Log("default equipment: "+BrinozaUtils.IntArrayToString(equipment));
		return equipment;
	}
	

	public static bool OwnsDeco(DecoItem _deco) {
		if (_deco.decoType == DecoItem.DecoType.DefaultItem || _deco.decoType == DecoItem.DecoType.FreeItem) {
			return true;
		}
		if (_deco.decoType == DecoItem.DecoType.UnlockByPonyInapp) {
			return Game.IsProductAvailable(InAppType.Pony);
		}
		if (_deco.decoType == DecoItem.DecoType.UnlockByAppaloosaInapp) {
			return Game.IsProductAvailable(InAppType.Appaloosa);
		}
		if (_deco.decoType == DecoItem.DecoType.UnlockByShireHorseInapp) {
			return Game.IsProductAvailable(InAppType.ShireHorse);
		}
		if(_deco.decoType == DecoItem.DecoType.UnlockByDecoShowJumingInapp){
			return Game.IsProductAvailable(InAppType.DecoShow);
		}
		if(_deco.decoType == DecoItem.DecoType.UnlockByDecoWesternInapp){
			return Game.IsProductAvailable(InAppType.DecoWestern);
		}
		if(_deco.decoType == DecoItem.DecoType.UnlockByDecoDressageInapp){
			return Game.IsProductAvailable(InAppType.DecoDressage);
		}
		if(_deco.decoType == DecoItem.DecoType.UnlockByUnicornInapp){
			return Game.IsProductAvailable(InAppType.Unicorn);
		}
		// Only NormalItem reaches this lookup, since every other type has already returned above.
		SaveData save = Game.GetSaveData();		
		for(int i=0; i<save.purchasedDecoIds.Length; i++) {
			if (save.purchasedDecoIds[i] == _deco.id) {
				return true;
			}
		}
		return false;
	}
	
	public static bool IsDecoInAppPurchase(DecoItem _deco) {
		if(_deco.decoType == DecoItem.DecoType.UnlockByPonyInapp ||
		   _deco.decoType == DecoItem.DecoType.UnlockByAppaloosaInapp ||
		   _deco.decoType == DecoItem.DecoType.UnlockByShireHorseInapp ||
		   _deco.decoType == DecoItem.DecoType.UnlockByDecoShowJumingInapp ||
		   _deco.decoType == DecoItem.DecoType.UnlockByDecoWesternInapp ||
		   _deco.decoType == DecoItem.DecoType.UnlockByDecoDressageInapp ||
		   _deco.decoType == DecoItem.DecoType.UnlockByUnicornInapp){
			return true;
		}
		return false;
	}
	
	public static bool OwnsDeco(int _decoID) {
		DecoItem deco = null;
		// There is no early exit, so with duplicate ids the last match is used; an unknown id
		// counts as not owned.
		for(int i=0; i<decoItems.Length; i++) {
			if (decoItems[i].id == _decoID) {
				deco = decoItems[i];
			}
		}
		if (deco == null) {
			return false;
		}
		return OwnsDeco(deco);
	}
	
	
	public static void BuyDeco(DecoItem _deco) {
		if (OwnsDeco(_deco)) {
			Debug.LogError("user already owns this deco!");
			return;
		}
		SaveData save = Game.GetSaveData();
		// Copies the ids into an array one slot longer and writes the new id into the last slot.
		// The save is not written here; DecorationPopup.OnElementClicked calls Game.Save
		// afterwards.
		int[] newIds = new int[save.purchasedDecoIds.Length + 1];
		for(int i=0; i<save.purchasedDecoIds.Length; i++) {
			newIds[i] = save.purchasedDecoIds[i];
		}
		save.purchasedDecoIds = newIds;
		save.purchasedDecoIds[save.purchasedDecoIds.Length-1] = _deco.id;
		Debug.Log("purchased deco: "+_deco.id);
		FlurryHandler.LogEvent("PurchasedDeco", "Deco ID", _deco.id.ToString());
	}
	
	
	public static int GetDefaultItemsCount() {
		int count = 0;
		for(int i=0; i<decoItems.Length; i++) {
			if (decoItems[i].decoType == DecoItem.DecoType.DefaultItem) {
				count++;
			}
		}
		return count;
	}
}
