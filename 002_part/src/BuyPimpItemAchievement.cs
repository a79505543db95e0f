/*
 * An achievement fulfilled once the saved list of purchased deco ids contains decoId.
 */
using UnityEngine;

public class BuyPimpItemAchievement : Achievement {
	
	public int decoId;
	public string locaId;
	
	public override void Init() {
		this.nameLocaId = locaId;
		// This drops the first three characters of locaId and prefixes "ACD_", so "AC_BED" becomes
		// "ACD_BED". locaId needs at least three characters.
		this.descriptionLocaId = "ACD_" + locaId.Substring(3);
	}

	public override bool IsFulfilled() {
		
		SaveData _saveData = Game.GetSaveData();
		
		for(int i = 0 ; i < _saveData.purchasedDecoIds.Length ; i++) {
			if(_saveData.purchasedDecoIds[i] == decoId) {
				return true;
			}
		}
		return false;
	}
	
	public override string GetDescription () {
		return LocaManager.GetString(descriptionLocaId);
	}
}
