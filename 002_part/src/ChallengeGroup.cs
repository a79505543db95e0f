/*
 * Names the challenge groups, numbered from zero in declaration order, so COUNT equals the number
 * of groups.
 */
using UnityEngine;

public enum ChallengeGroup {
	Ridinghall = 0,
	Outdoor,
	Freeride,
	ChallengePack,
	FreerideBeach,
	FreerideWestern,
	FreerideWinter_Large,
    Freeride_Mountain,
    Freeride_Desert,
    Outdoor_iApp01,
    Outdoor_iApp02,
	COUNT						// must be last!
}
