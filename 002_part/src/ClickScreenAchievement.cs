/*
 * An achievement fulfilled once the saved count of achievement-button clicks reaches numClicks,
 * with that threshold written into the description's "%s" placeholder.
 */
using UnityEngine;

public class ClickScreenAchievement : Achievement {
	
	public int numClicks;
	
	public override void Init() {
		this.nameLocaId = "AC_CLICK_TEST";
		this.descriptionLocaId = "ACD_CLICK_TEST";
	}

	public override bool IsFulfilled() {

		SaveData _saveData = Game.GetSaveData();

		return _saveData.achievementData.numClickedAchievementButton >= numClicks; 
	}

	public override string GetDescription () {
		string desc =  LocaManager.GetString(descriptionLocaId);
		return desc.Replace("%s", numClicks.ToString());
	}
}
