/*
 * An achievement fulfilled once at least challengeCount challenges, taken from the pony or regular
 * list, have each been played rideCount times or more.
 */
using UnityEngine;

public class RideCountAchievement : Achievement {

	public bool pony;
	public int rideCount = 20;
	public int challengeCount = 1;
	
	public override void Init() {
		// rideCount becomes part of the key, so 20 gives "AC_RIDE_20".
		this.nameLocaId = "AC_RIDE_" + rideCount;
		this.descriptionLocaId = "ACD_RIDE_" + rideCount;

		if(pony) {
			this.nameLocaId += "_PONY";
			this.descriptionLocaId += "_PONY";
		}
	}

	public override bool IsFulfilled() {

		SaveData _saveData = Game.GetSaveData();
		RidingChallengeInfo[] infos = _saveData.GetChallengeInfoArray(pony);

		int count = 0;
		for(int i = 0; i < infos.Length; i++) {
			if(infos[i].numPlayed >= rideCount) {
				count++;
			}
		}

		return count >= challengeCount;
	}

	public override string GetDescription () {
		string desc =  LocaManager.GetString(descriptionLocaId);
		// The description shows challengeCount, not rideCount.
		return desc.Replace("%s", challengeCount.ToString());
	}
}
