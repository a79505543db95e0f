using UnityEngine;

/// <summary>
/// Met once challengeCount challenges have a best run with at least numStars stars.
/// </summary>
public class RideStarsAchievement : Achievement {

	public bool pony;
	public int numStars = 3;
	public int challengeCount = 1;

	public override void Init() {
		// e.g. "AC_STARS_3" or "AC_STARS_3_PONY"
		this.nameLocaId = "AC_STARS_" + numStars;
		this.descriptionLocaId = "ACD_STARS_" + numStars;

		if(pony) {
			this.nameLocaId += "_PONY";
			this.descriptionLocaId += "_PONY";
		}
	}

	public override bool IsFulfilled() {
		RidingChallengeInfo[] infos = Game.GetSaveData().GetChallengeInfoArray(pony);

		int count = 0;
		for(int i = 0; i < infos.Length; i++) {
			if(RequirementsMet(infos[i])) {
				count++;
			}
		}
		return count >= challengeCount;
	}

	/// <summary>
	/// Challenges never played have no stars and never count.
	/// </summary>
	protected virtual bool RequirementsMet(RidingChallengeInfo _info) {
		return _info.numPlayed > 0 && XP.CalculateStars(_info.best) >= numStars;
	}

	public override string GetDescription() {
		string desc = LocaManager.GetString(descriptionLocaId);
		return desc.Replace("%s", challengeCount.ToString());
	}
}
