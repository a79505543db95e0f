/*
 * Serializable per-horse record of how often each minigame was played and how much of its cooldown
 * remains. GetMinigameInfo upgrades a horse's array in place when it has fewer entries than
 * MinigameType.COUNT, keeping the counts and cooldowns of existing entries. GetNumPlayedAll sums
 * the play counts over all saved horses.
 */
using System;
using UnityEngine;

[Serializable]
public class MinigameInfo
{
	public MinigameType minigameType;

	public int numPlayed;

	public float cooldownSeconds;

	public static MinigameInfo[] InitDefaultArray()
	{
		// One entry per minigame type.
		MinigameInfo[] minigames = new MinigameInfo[(int)MinigameType.COUNT];
		for (int i = 0; i < minigames.Length; i++)
		{
			MinigameInfo minigameInfo = new MinigameInfo();
			// Entry i always stands for MinigameType i, which lets callers index the array by the
			// enum.
			minigameInfo.minigameType = (MinigameType)i;
			minigames[i] = minigameInfo;
		}
		return minigames;
	}

	public static MinigameInfo GetMinigameInfo(MinigameType _minigameType, Horse _horse)
	{
		if (_horse.minigames.Length < (int)MinigameType.COUNT)
		{
			Debug.LogWarning("savegame migration: updating list of minigame info");
			MinigameInfo[] minigames = InitDefaultArray();
			// Old entries are copied by position. For example, a 3-entry array grown to 5 keeps
			// entries 0 to 2 and gets fresh zeroed entries 3 and 4.
			int numKept = Mathf.Min(_horse.minigames.Length, minigames.Length);
			for (int i = 0; i < numKept; i++)
			{
				minigames[i].numPlayed = _horse.minigames[i].numPlayed;
				minigames[i].cooldownSeconds = _horse.minigames[i].cooldownSeconds;
			}
			_horse.minigames = minigames;
		}
		return _horse.minigames[(int)_minigameType];
	}

	public static int GetNumPlayedAll(MinigameType _minigameType)
	{
		int total = 0;
		Horse[] horses = Game.GetSaveData().horses;
		for (int i = 0; i < horses.Length; i++)
		{
			// This may also migrate each horse's array as a side effect.
			MinigameInfo minigameInfo = GetMinigameInfo(_minigameType, horses[i]);
			total += minigameInfo.numPlayed;
		}
		return total;
	}
}
