/*
 * An achievement fulfilled once the saved count of collected coins reaches numCollected; the
 * description shows that threshold in place of every "%s".
 */
using UnityEngine;

public class CollectMoneyAchievement : Achievement {
	
	public int numCollected;
	
	public override void Init() {
		this.nameLocaId = "AC_MONEY_COLLECT";
		this.descriptionLocaId = "ACD_MONEY_COLLECT";
	}

	public override bool IsFulfilled() {

		SaveData _saveData = Game.GetSaveData();
		
		return _saveData.achievementData.numCollectedCoins >= numCollected; 
	}

	public override string GetDescription () {
		string desc =  LocaManager.GetString(descriptionLocaId);
		return desc.Replace("%s", numCollected.ToString());
	}
}
