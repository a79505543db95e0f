using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Checks the achievements below this object against the save game. A newly met achievement is
/// queued in pendingIds for the notification and written to completedAchievements only once the
/// queue has been taken (shown or cleared), so the notification can still tell the first
/// achievement ever.
/// </summary>
public class AchievementSystem : MonoBehaviour {

	private static AchievementSystem instance;

	[HideInInspector]
	public List<int> pendingIds = new List<int>();

	private Achievement[] achievements;
	// met but not yet written to the save they were met in
	private List<int> fulfilledIds = new List<int>();
	private SaveData fulfilledSave;

	public static AchievementSystem GetInstance() {
		return instance;
	}

	protected void Awake() {
		instance = this;
	}

	/// <summary>
	/// Collected on first use, so achievements added to the object after Awake are found too.
	/// </summary>
	public Achievement[] GetAchievements() {
		if(achievements == null) {
			achievements = GetComponentsInChildren<Achievement>(true);
			foreach(Achievement a in achievements) {
				a.Init();
			}
		}
		return achievements;
	}

	public Achievement GetAchievement(int _id) {
		foreach(Achievement a in GetAchievements()) {
			if(a.id == _id) {
				return a;
			}
		}
		Debug.LogError("achievement not found: " + _id);
		return null;
	}

	public bool IsCompleted(int _id) {
		SaveData data = Game.GetSaveData();
		return (data == fulfilledSave && fulfilledIds.Contains(_id)) ||
			(data != null && System.Array.IndexOf(data.achievementData.completedAchievements, _id) >= 0);
	}

	public void UpdateAchievements() {
		IEnumerator e = UpdateAchievements(false);
		while(e.MoveNext()) {
		}
	}

	/// <summary>
	/// With _delayed one achievement is checked per frame.
	/// </summary>
	public IEnumerator UpdateAchievements(bool _delayed) {
		SaveData data = Game.GetSaveData();
		if(data == null) {
			yield break;
		}
		if(data != fulfilledSave) {
			// another save game: what was met in the last one is not shown or kept here
			fulfilledIds.Clear();
			pendingIds.Clear();
			fulfilledSave = data;
		}

		foreach(Achievement a in GetAchievements()) {
			if(!IsCompleted(a.id) && a.IsFulfilled()) {
				Debug.Log("achievement fulfilled: " + a.id + " " + a.nameLocaId);
				fulfilledIds.Add(a.id);
				pendingIds.Add(a.id);
			}
			if(_delayed) {
				yield return null;
			}
		}
	}

	protected void LateUpdate() {
		if(pendingIds.Count > 0 || fulfilledIds.Count == 0) {
			return;
		}
		SaveData data = Game.GetSaveData();
		if(data == fulfilledSave) {
			List<int> completed = new List<int>(data.achievementData.completedAchievements);
			completed.AddRange(fulfilledIds);
			data.achievementData.completedAchievements = completed.ToArray();
		}
		fulfilledIds.Clear();
	}
}
