using UnityEngine;

/// <summary>
/// One achievement of the scene, a component below the AchievementSystem. id is set in the scene
/// and must be unique; Init fills the loca ids before the first check.
/// </summary>
public abstract class Achievement : MonoBehaviour {

	public int id;

	[HideInInspector] public string nameLocaId;
	[HideInInspector] public string descriptionLocaId;

	public abstract void Init();

	public abstract bool IsFulfilled();

	public abstract string GetDescription();
}
