using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Name sign of a stable box: shows the saved name of the box's horse in its InputField and stores
/// what the player types there as that horse's name.
/// </summary>
public class HorseNametag : MonoBehaviour {
	private HorseType horseType = HorseType.None;
	private InputField input;
	private string shownName = string.Empty;

	protected void Awake() {
		input = GetComponentInChildren<InputField>(true);
	}

	public void SetHorseName(string _name) {
		shownName = _name;
		if(input != null) {
			input.text = _name;
		}
	}

	/// <summary>
	/// Binds the sign to the horse of this type; an unowned horse shows no name.
	/// </summary>
	public void SetHorseNum(HorseType _type) {
		horseType = _type;
		Horse horse = HorseManager.GetHorse(horseType);
		SetHorseName(horse != null ? horse.name : string.Empty);
	}

	protected void Update() {
		if(input == null || input.text == shownName) {
			return;
		}
		shownName = input.text;
		Horse horse = HorseManager.GetHorse(horseType);
		if(horse != null) {
			horse.name = shownName;
			Game.Save();
		}
	}
}
