using UnityEngine;
using Xunit;

public class XPTests
{
	[Fact]
	public void LevelFromXpIsTheInverseOfXpForLevel()
	{
		Assert.Equal(5, XP.GetLevelFromXp(XP.GetXpForLevel(5)));
		Assert.Equal(4, XP.GetLevelFromXp(XP.GetXpForLevel(5) - 1));
	}

	[Theory]
	[InlineData(5, 3, 1)]	// 1.875 truncated
	[InlineData(1, 9, 1)]	// 0.3 would be none: a course with a cleared gate gives at least one star
	[InlineData(0, 4, 0)]	// every gate failed
	[InlineData(0, 0, 0)]	// never ridden
	public void StarsAreTheClearedShareTimesThreeTruncated(int completed, int failed, int stars)
	{
		Assert.Equal(stars, XP.CalculateStars(new RidingResult { gatesCompleted = completed, gatesFailed = failed }));
	}

	[Theory]
	[InlineData(4, 0, 20f, true, 40)]	// medal: four times the reward, time limit inclusive
	[InlineData(4, 0, 20.5f, false, 30)]	// too slow: reward times stars
	[InlineData(3, 1, 10f, false, 20)]	// a failed gate rules out the medal
	public void MedalNeedsTheTargetTimeAndNoFailedGateAndPaysFourTimes(int completed, int failed, float time, bool medal, int xp)
	{
		EngineHost.Reset();
		GateChallenge challenge;
		using (EngineHost.PrefabScope())
		{
			challenge = new GameObject("Challenge").AddComponent<GateChallenge>();
		}
		challenge.rewardXP = 10;
		challenge.targetTimeSeconds = 20;
		RidingResult result = new RidingResult { gatesCompleted = completed, gatesFailed = failed, laptime = time };
		Assert.Equal(medal, XP.HasMedal(result, challenge));
		Assert.Equal(xp, XP.CalculateXp(result, challenge));
	}
}
