using UnityEngine;

/// <summary>
/// Tapping this object (see ClickRayCast) moves the camera to target, by default the CameraTarget
/// on this object. isEnabled switches all of them off, e.g. while stroking.
/// </summary>
public class ClickBehaviorZoomTo : MonoBehaviour {
	public static bool isEnabled = true;

	public CameraTarget target;

	public void OnUserClick() {
		CameraTarget t = (target != null) ? target : GetComponent<CameraTarget>();
		CameraControl cc = CameraControl.GetInstance();
		if(!isEnabled || t == null || cc.IsAtTarget(t)) {
			return;
		}
		cc.SetTarget(t.gameObject);
	}
}
