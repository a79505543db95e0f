using System;

/// <summary>
/// Counters the achievements read; the pony keeps its own set (SaveData.ponyAchievementData).
/// Sizes are fixed up by SaveData.SavegameMigration.
/// </summary>
[Serializable]
public class BaseAchievementData {
	public int[] strokeGameCounts = new int[(int)MinigameType.COUNT];	// plays per MinigameType index
	public int numCorrectGates = 0;
	public float travelledDistance = 0;
	public float travelledDistanceFreeride = 0;
}

/// <summary>
/// The horse's counters plus what only exists once per save game.
/// </summary>
[Serializable]
public class AchievementData : BaseAchievementData {
	public int[] completedAchievements = new int[0];
	public int numCollectedCoins = 0;
	public int numClickedAchievementButton = 0;
}
