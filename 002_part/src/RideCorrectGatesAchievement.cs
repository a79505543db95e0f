/*
 * An achievement fulfilled once the correct-gate count reaches numGates, read from the pony data
 * when pony is set and the regular data otherwise.
 */
using UnityEngine;

public class RideCorrectGatesAchievement : Achievement {
	
	public int numGates = 1;
	public bool pony;
	
	public override void Init() {
		
		this.nameLocaId = "AC_CORRECT_GATES";
		this.descriptionLocaId = "ACD_CORRECT_GATES";

		// Example: with pony set, the name key becomes "AC_CORRECT_GATES_PONY".
		if(pony) {
			this.nameLocaId += "_PONY";
			this.descriptionLocaId += "_PONY";
		}
	}

	public override bool IsFulfilled() {
		SaveData data = Game.GetSaveData();
		BaseAchievementData achievementData = pony ? data.ponyAchievementData : data.achievementData; 
		return achievementData.numCorrectGates >= numGates;
	}
	
	public override string GetDescription () {
		string desc =  LocaManager.GetString(descriptionLocaId);
		return desc.Replace("%s", numGates.ToString());
	}
}
