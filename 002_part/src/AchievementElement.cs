using UnityEngine;

/// <summary>
/// Shows one achievement: name, description and its state. Used in the achievement list and in
/// the notification of the InfoText popup. stateObjects are indexed by AchievementState; only the
/// current state's object is shown.
/// </summary>
public class AchievementElement : ScrollableListElement {

	public UITextField nameText;
	public UITextField descriptionText;
	public GameObject[] stateObjects;

	[HideInInspector] public AchievementState state;

	private Achievement achievement;

	public void Setup(Achievement _achievement) {
		achievement = _achievement;
		Populate();
	}

	public override void Populate() {
		if(achievement == null) {
			return;
		}
		nameText.SetLocalizedText(achievement.nameLocaId);
		descriptionText.SetText(achievement.GetDescription());

		if(AchievementSystem.GetInstance().IsCompleted(achievement.id)) {
			state = AchievementState.Completed;
		} else {
			state = achievement.IsFulfilled() ? AchievementState.Fulfilled : AchievementState.Default;
		}
		for(int i = 0; stateObjects != null && i < stateObjects.Length; i++) {
			if(stateObjects[i] != null) {
				stateObjects[i].SetActive(i == (int)state);
			}
		}
	}

	public override void SetOffset(Vector2 _offset) {
		GetComponent<UIElement>().offset = _offset;
	}
}
