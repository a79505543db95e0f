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
		// One entry per minigame type; 19 must match the number of MinigameType values.
		MinigameInfo[] array = new MinigameInfo[19];
		for (int i = 0; i < array.Length; i++)
		{
			MinigameInfo minigameInfo = new MinigameInfo();
			minigameInfo.minigameType = (MinigameType)i;
			array[i] = minigameInfo;
		}
		return array;
	}

	public static MinigameInfo GetMinigameInfo(MinigameType _minigameType, Horse _horse)
	{
		// Older saves with fewer entries are padded with default entries, keeping played counts
		// and cooldowns by position.
		if (_horse.minigames.Length < 19)
		{
			Debug.LogWarning("savegame migration: updating list of minigame info");
			MinigameInfo[] array = InitDefaultArray();
			int num2 = Mathf.Min(_horse.minigames.Length, array.Length);
			for (int i = 0; i < num2; i++)
			{
				array[i].numPlayed = _horse.minigames[i].numPlayed;
				array[i].cooldownSeconds = _horse.minigames[i].cooldownSeconds;
			}
			_horse.minigames = array;
		}
		return _horse.minigames[(int)_minigameType];
	}

	/// <summary>
	/// Sums the play count across all horses; migrating each horse's list as a side effect.
	/// </summary>
	public static int GetNumPlayedAll(MinigameType _minigameType)
	{
		int num = 0;
		Horse[] horses = Game.GetSaveData().horses;
		for (int i = 0; i < horses.Length; i++)
		{
			MinigameInfo minigameInfo = GetMinigameInfo(_minigameType, horses[i]);
			num += minigameInfo.numPlayed;
		}
		return num;
	}
}
