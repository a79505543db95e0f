using UnityEngine;

/// <summary>
/// Label over a 3D object (a house, a box). The MenuController hides these labels (uitext) while a
/// popup is open.
/// </summary>
public class Highlight : MonoBehaviour {
	public UIElement uitext;
}
