using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The horse prefabs of the game (one per horse type, loaded from Resources/horses) and the
/// horses of the loaded save; the active horse is SaveData.activeHorseSlot.
/// </summary>
public static class HorseManager {
	private static string horsePath = "horses";
	private static HorsePrefab[] prefabs = new HorsePrefab[0];

	public static void FindHorses() {
		Object[] objects = Resources.LoadAll(horsePath);
		List<HorsePrefab> list = new List<HorsePrefab>();
		for(int i = 0; i < objects.Length; i++) {
			GameObject go = objects[i] as GameObject;
			HorsePrefab prefab = (go != null) ? go.GetComponent<HorsePrefab>() : null;
			if(prefab == null) {
				Debug.LogError("horse resource has no HorsePrefab attached: " + objects[i]);
			} else {
				list.Add(prefab);
			}
		}
		prefabs = list.ToArray();
		Debug.Log("horse prefabs found: " + prefabs.Length);
	}

	/// <summary>
	/// The number of horse kinds, i.e. of stable boxes, owned or not.
	/// </summary>
	public static int GetNumHorses() {
		return prefabs.Length;
	}

	/// <summary>
	/// Adds the horse to the save with its default deco; a type already owned (or None) is skipped.
	/// </summary>
	public static void AddHorse(HorseType _type) {
		SaveData save = Game.GetSaveData();
		if(_type == HorseType.None || HasHorse(_type)) {
			Debug.LogWarning("horse not added: " + _type);
			return;
		}
		List<Horse> horses = new List<Horse>(save.horses ?? new Horse[0]);
		Horse horse = new Horse();
		horse.horseType = _type;
		horse.slot = horses.Count;
		if(DecoManager.decoItems != null) {
			horse.equippedItems = DecoManager.GetDefaultEquipment(horse);
		}
		horses.Add(horse);
		save.horses = horses.ToArray();
		Debug.Log("added horse: " + _type + " in slot " + horse.slot);
	}

	public static bool HasHorse(HorseType _type) {
		return GetSlot(_type) != -1;
	}

	public static bool IsHorseOwned(HorseType _type) {
		return HasHorse(_type);
	}

	/// <summary>
	/// The owned horse of this type, or null.
	/// </summary>
	public static Horse GetHorse(HorseType _type) {
		int slot = GetSlot(_type);
		return (slot != -1) ? Game.GetSaveData().horses[slot] : null;
	}

	/// <summary>
	/// The active horse, or null without a save or horses.
	/// </summary>
	public static Horse GetHorse() {
		SaveData save = Game.GetSaveData();
		if(save == null || save.horses == null || save.horses.Length == 0) {
			return null;
		}
		return save.horses[Mathf.Clamp(save.activeHorseSlot, 0, save.horses.Length - 1)];
	}

	/// <summary>
	/// Makes the owned horse of this type the active one; an unowned type leaves the selection.
	/// </summary>
	public static void SelectHorseByType(HorseType _type) {
		int slot = GetSlot(_type);
		if(slot != -1) {
			Game.GetSaveData().activeHorseSlot = slot;
		}
	}

	public static HorsePrefab GetHorsePrefab(HorseType _type) {
		for(int i = 0; i < prefabs.Length; i++) {
			if(prefabs[i].horseType == _type) {
				return prefabs[i];
			}
		}
		return null;
	}

	public static HorsePrefab GetHorsePrefabForSlot(int _slot) {
		return GetHorsePrefab(Game.GetSaveData().horses[_slot].horseType);
	}

	public static HorsePrefab GetCurrentHorseModel() {
		return GetHorsePrefab(GetHorse().horseType);
	}

	/// <summary>
	/// The pony counts its achievement progress apart from the other horses.
	/// </summary>
	public static BaseAchievementData GetCurrentHorseAchievementData() {
		SaveData save = Game.GetSaveData();
		if(GetHorse().horseType == HorseType.PremiumPony) {
			return save.ponyAchievementData;
		}
		return save.achievementData;
	}

	private static int GetSlot(HorseType _type) {
		SaveData save = Game.GetSaveData();
		for(int i = 0; save != null && save.horses != null && i < save.horses.Length; i++) {
			if(save.horses[i].horseType == _type) {
				return i;
			}
		}
		return -1;
	}
}
