/*
 * Holds the name of the level that a house loads.
 */
using UnityEngine;

public class House : MonoBehaviour {
	public string levelName;
}
