/*
 * An achievement that sums play counts for the listed minigame types, from the pony data when pony
 * is set and the regular data otherwise, and is fulfilled once the total reaches playCount.
 */
using UnityEngine;

public class MinigameCountAchievement : Achievement {
	
	public MinigameType[] 	minigameTypes;
	public int				playCount			= 100;
	public bool				pony                = false;

	public override void Init() {
		// The loca keys come from the first listed type only, so minigameTypes must not be empty.
		string minigame = minigameTypes[0].ToString().ToUpper();
		this.nameLocaId = "AC_MINIGAME_" + minigame;
		this.descriptionLocaId = "ACD_MINIGAME_" + minigame;

		if(pony) {
			this.nameLocaId += "_PONY";
			this.descriptionLocaId += "_PONY";
		}
	}

	public override bool IsFulfilled() {

		SaveData _saveData = Game.GetSaveData();
		BaseAchievementData data = pony ? _saveData.ponyAchievementData : _saveData.achievementData;
		
		int count = 0;

		// Each index of strokeGameCounts is matched against the types' enum values. A type listed
		// twice still counts once, and types beyond the array are ignored. Example: types {0, 2}
		// with counts [3, 5, 4] give 7.
		for(int i = 0, n = data.strokeGameCounts.Length; i < n; i++) {
			for(int j = 0; j < minigameTypes.Length; j++) {
				if(i == (int)minigameTypes[j]) {
					count += data.strokeGameCounts[i];
					break;
				}
			}
		}

		Debug.Log("total minigame play count: " + count + " / " + playCount);

		return count >= playCount;
	}
	
	public override string GetDescription () {
		string desc =  LocaManager.GetString(descriptionLocaId);
		return desc.Replace("%s", playCount.ToString());
	}
}
