using UnityEngine;

/// <summary>
/// While the camera is at this object's CameraTarget, swiping left goes to the next object of its
/// GameObjectLinkedList, right to the previous one, and up to overviewTarget (not while the store
/// holds the focus).
/// </summary>
public class SwipeBehaviorZoomTo : MonoBehaviour {
	public static bool isEnabled = true;

	public CameraTarget overviewTarget;

	protected void OnEnable() {
		FingerGestures.OnSwipe += OnSwipe;
	}

	protected void OnDisable() {
		FingerGestures.OnSwipe -= OnSwipe;
	}

	private void OnSwipe(Vector2 _startPos, FingerGestures.SwipeDirection _direction, float _velocity) {
		CameraControl cc = CameraControl.GetInstance();
		if(!isEnabled || FocusManager.locked || !cc.IsAtTarget(GetComponent<CameraTarget>())) {
			return;
		}
		GameObjectLinkedList list = GetComponent<GameObjectLinkedList>();
		GameObject go = null;
		if(_direction == FingerGestures.SwipeDirection.Left && list != null) {
			go = list.next;
		} else if(_direction == FingerGestures.SwipeDirection.Right && list != null) {
			go = list.prev;
		} else if(_direction == FingerGestures.SwipeDirection.Up && overviewTarget != null) {
			go = overviewTarget.gameObject;
		}
		if(go != null) {
			cc.SetTarget(go);
		}
	}
}
