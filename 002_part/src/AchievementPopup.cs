using UnityEngine;

/// <summary>
/// The Achievements popup: a news banner, then every achievement of the AchievementSystem in
/// scene order.
/// </summary>
public class AchievementPopup : AdScrollableList {

	public AchievementElement prefab;

	protected void Start() {
		AddNewsBanner();
		foreach(Achievement a in AchievementSystem.GetInstance().GetAchievements()) {
			AchievementElement e = AddElement(prefab) as AchievementElement;
			e.Setup(a);
		}
	}
}
