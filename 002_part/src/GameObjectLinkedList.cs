using UnityEngine;

/// <summary>
/// Neighbours of an object in a chain, e.g. the stable boxes a swipe moves between.
/// </summary>
public class GameObjectLinkedList : MonoBehaviour {
	public GameObject next;
	public GameObject prev;
}
