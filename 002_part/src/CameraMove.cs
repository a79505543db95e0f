using UnityEngine;

/// <summary>
/// Drags the overview spot (CameraControl.moveTarget) across the ground with one finger while the
/// camera is at the overview and no popup or store is up, keeping it inside cameraArea; after the
/// finger lifts it glides out.
/// </summary>
public class CameraMove : MonoBehaviour {
	public BoxCollider cameraArea;

	private CameraControl cc;
	private bool dragging = false;
	private Vector2 velocity;

	protected void Awake() {
		cc = GetComponent<CameraControl>();
	}

	protected void OnEnable() {
		FingerGestures.OnDragBegin += OnDragBegin;
		FingerGestures.OnDragMove += OnDragMove;
		FingerGestures.OnDragEnd += OnDragEnd;
	}

	protected void OnDisable() {
		FingerGestures.OnDragBegin -= OnDragBegin;
		FingerGestures.OnDragMove -= OnDragMove;
		FingerGestures.OnDragEnd -= OnDragEnd;
		EndDrag();
		ResetDelta();
	}

	private bool CanMove() {
		return cameraArea != null && cc.IsAtTarget(cc.moveTarget) && Game.GetMenuController().GetPopup() == null && !FocusManager.locked;
	}

	private void OnDragBegin(Vector2 _fingerPos, Vector2 _startPos) {
		dragging = CanMove();
	}

	private void OnDragMove(Vector2 _fingerPos, Vector2 _delta) {
		if(dragging) {
			Move(_delta);
			velocity = _delta;
		}
	}

	private void OnDragEnd(Vector2 _fingerPos) {
		EndDrag();
	}

	public void EndDrag() {
		dragging = false;
	}

	public void ResetDelta() {
		velocity = Vector2.zero;
	}

	protected void Update() {
		if(cameraArea == null) {
			return;
		}
		if(!dragging && velocity != Vector2.zero) {
			Move(velocity);
			velocity *= 0.9f;
			if(velocity.magnitude < 0.5f) {
				velocity = Vector2.zero;
			}
		}
		Transform t = cc.moveTarget.transform;
		t.position = cameraArea.ClosestPointOnBounds(t.position);
	}

	/// <summary>
	/// The ground follows the finger: a drag over the full screen height moves the view by the
	/// area's longer side, along the camera's right and flattened forward axes.
	/// </summary>
	private void Move(Vector2 _delta) {
		if(!CanMove()) {
			return;
		}
		Vector3 size = cameraArea.bounds.size;
		float unitsPerPixel = Mathf.Max(size.x, size.z) / Screen.height;
		Vector3 right = transform.right;
		Vector3 forward = transform.forward;
		right.y = 0;
		forward.y = 0;
		Transform t = cc.moveTarget.transform;
		t.position -= (right.normalized * _delta.x + forward.normalized * _delta.y) * unitsPerPixel;
		t.position = cameraArea.ClosestPointOnBounds(t.position);
	}

	/// <summary>
	/// Height of the overview spot within cameraArea: 0 lowest (zoomed in), 1 highest.
	/// </summary>
	public float GetZoomPercent() {
		if(cameraArea == null) {
			return 0;
		}
		Bounds b = cameraArea.bounds;
		return Mathf.InverseLerp(b.min.y, b.max.y, cc.moveTarget.transform.position.y);
	}
}
