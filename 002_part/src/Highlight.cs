using UnityEngine;

/// <summary>
/// Label over a 3D object (a house, a box): keeps uitext at the object's screen position. The
/// MenuController hides these labels while a popup is open.
/// </summary>
public class Highlight : MonoBehaviour {
	public UIElement uitext;

	protected void LateUpdate() {
		Camera cam = Camera.main;
		if(cam == null) {
			return;
		}
		Vector3 p = cam.WorldToScreenPoint(transform.position);
		Rect r = UIScaleManager.ReverseApplyScaleInfo(new Rect(p.x, p.y, 0, 0));
		uitext.position = new Vector2(r.x, r.y);
	}
}
