/*
 * Narrows the ride-stars achievement to one challenge group: RequirementsMet rejects a ride info
 * whose challenge belongs to another group before the base class rule is applied.
 */
using UnityEngine;

public class CompleteChallengeGroupAchievement : RideStarsAchievement {

	public ChallengeGroup challengeGroup;

	public string locaName = "AC_OUTDOOR_COMPLETE";
	public string locaDescr = "ACD_OUTDOOR_COMPLETE";

	public override void Init() {
		this.nameLocaId = locaName;
		this.descriptionLocaId = locaDescr;
	}

	protected override bool RequirementsMet(RidingChallengeInfo _info) {

		if(RidingHall.GetChallenge(_info.id).challengeGroup != challengeGroup) {
			return false;
		}

		return base.RequirementsMet(_info);
	}
}
