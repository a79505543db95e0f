/*
 * Provides static helpers that turn a riding result into stars, a medal and XP, and convert
 * between XP and level using level = floor(sqrt(xp / 10)).
 */
using UnityEngine;

	public class XP
	{
		public static int[] requiredXP = { 10,40,90,160,250,360,490,640,810,1000,1210,1440,1690,1960,2250,2560,2890,3240,3610,4000,4410,4840,5290,5760,6250,6760,7290,7840,8410,9000,9610,10240,10890,11560,12250,12960,13690,14440,15210,16000,1000,1690,2560,3610,4410,5760,7290,9000,10890,12960,13690,14440,15210,16000,16500,10,160,640,1440 };


		public static int CalculateStars(RidingResult _result)
		{
			float gateCount = _result.gatesFailed + _result.gatesCompleted;
			float completeRatio = ((float)_result.gatesCompleted) /  gateCount;
			// Stars scale with the share of gates completed: 7 of 10 gives 2.1, so 2 stars, and 1
			// of 10 gives 0, which is raised to 1 below.
			int stars = Mathf.Clamp(((int)(3 * completeRatio)), 0, 3);
			if (stars == 0 && _result.gatesCompleted > 0) {
				//you get at least 1 star if you finish at least a single gate
				return Mathf.Max(1, stars);
			}
			return stars;
		}


		public static int GetLevelFromXp(int _xp){
			// This is the inverse of GetXpForLevel: 95 XP gives sqrt(9.5), about 3.08, so level 3.
			return (int)Mathf.Sqrt(_xp/10f);
		}


		public static int GetXpForLevel(int _level){
			return _level * _level * 10;
		}


		public static int CalculateXp(RidingResult _result, GateChallenge _challenge) {
			int xp = _challenge.rewardXP;			
			if (HasMedal(_result, _challenge)) {
				// A medal gives four times the reward, above the three-star maximum.
				return xp * 4;
			}
			int stars = CalculateStars(_result);
			return xp * stars;
		}

		
		public static bool HasMedal(RidingResult _result, GateChallenge _challenge) {
			return _result.laptime <= _challenge.targetTimeSeconds && _result.gatesFailed == 0;
		}

	}
