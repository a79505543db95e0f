using UnityEngine;

/// <summary>
/// Ray casts from the main camera through a screen point against the scene's colliders. As a
/// component (on the main camera) it also turns a tap (finger up near where it went down) into an
/// OnUserClick message to the object tapped, unless a popup is open or the store holds the focus.
/// </summary>
public class ClickRayCast : MonoBehaviour {
	private float maxTapDistance = 10f;

	private static RaycastHit hitInfo;

	/// <summary>
	/// The hit of the last GetObjectUnderPoint call.
	/// </summary>
	public static RaycastHit GetHitInfo() {
		return hitInfo;
	}

	/// <summary>
	/// Screen pixels, origin bottom-left; null when nothing is hit.
	/// </summary>
	public static GameObject GetObjectUnderPoint(float _x, float _y) {
		Camera cam = Camera.main;
		if(cam == null || !Physics.Raycast(cam.ScreenPointToRay(new Vector3(_x, _y, 0)), out hitInfo)) {
			hitInfo = new RaycastHit();
			return null;
		}
		return hitInfo.transform.gameObject;
	}

	protected void Update() {
		if(!Input.GetMouseButtonUp(0)) {
			return;
		}
		Vector2 pos = Input.mousePosition;
		if((pos - BrinozaUtils.fingerDownPos).magnitude > maxTapDistance) {
			return;
		}
		if(Game.GetMenuController().GetPopup() != null || FocusManager.locked) {
			return;
		}
		GameObject go = GetObjectUnderPoint(pos.x, pos.y);
		if(go != null) {
			go.SendMessage("OnUserClick", SendMessageOptions.DontRequireReceiver);
		}
	}
}
