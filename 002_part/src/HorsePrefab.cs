using UnityEngine;

/// <summary>
/// Root of a horse prefab (Resources/horses/...): the riding, stable and ghost (not yet owned)
/// models, the rider objects hidden outside the ride, the deco rig and the stroke game hitboxes.
/// </summary>
public class HorsePrefab : MonoBehaviour {
	public HorseType horseType;
	public Transform horseRide;
	public Transform horseStable;
	public Transform ghostHorse;
	public Transform[] hideObjects;
	public GameObject pimpItemsPrefab;
	public GameObject strokeGameStuff;
	public Texture2D iconTexture;
}
