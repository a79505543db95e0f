using UnityEngine;

/// <summary>
/// Moves the main camera to its current CameraTarget over moveTime seconds and then keeps it there,
/// following the target when it moves. moveTarget is the free overview spot that CameraMove drags
/// around; tempTarget holds the camera's own pose so a new move can start from where it is. Nothing
/// fades the camera here: nextTarget stays null and SkipFade does nothing (the back key asks for both).
/// </summary>
public class CameraControl : MonoBehaviour {
	private float moveTime = 1.0f;

	[HideInInspector] public CameraTarget currentTarget;
	[HideInInspector] public CameraTarget nextTarget;
	[HideInInspector] public CameraTarget moveTarget;
	[HideInInspector] public CameraTarget tempTarget;

	private static CameraControl instance;

	private Vector3 startPos;
	private Quaternion startRot;
	private float startOverview = 1;
	private float progress = 1;
	private Vector3 homePos;
	private Quaternion homeRot;

	public static CameraControl GetInstance() {
		if(instance == null) {
			instance = (CameraControl)FindObjectOfType(typeof(CameraControl));
		}
		return instance;
	}

	protected void Awake() {
		instance = this;
		homePos = transform.position;
		homeRot = transform.rotation;
		moveTarget = CreateTarget("camera_moveTarget");
		tempTarget = CreateTarget("camera_tempTarget");
		InstantlySetTarget(moveTarget);
	}

	private CameraTarget CreateTarget(string _name) {
		GameObject go = new GameObject(_name);
		DontDestroyOnLoad(go);
		go.transform.position = transform.position;
		go.transform.rotation = transform.rotation;
		return go.AddComponent<CameraTarget>();
	}

	/// <summary>
	/// Starts a move from the camera's current pose to the target's CameraTarget.
	/// </summary>
	public void SetTarget(GameObject _target) {
		CameraTarget target = (_target != null) ? _target.GetComponent<CameraTarget>() : null;
		if(target == null) {
			Debug.LogError("camera target has no CameraTarget: " + _target);
			return;
		}
		startOverview = GetOverviewFactor();
		startPos = transform.position;
		startRot = transform.rotation;
		currentTarget = target;
		progress = 0;
	}

	public void InstantlySetTarget(CameraTarget _target) {
		currentTarget = _target;
		progress = 1;
		Apply();
	}

	/// <summary>
	/// True once the camera has arrived at this target and stays with it.
	/// </summary>
	public bool IsAtTarget(CameraTarget _target) {
		return _target != null && _target == currentTarget && progress >= 1;
	}

	/// <summary>
	/// 1 at the overview (moveTarget), 0 at any other target, in between while moving.
	/// </summary>
	public float GetOverviewFactor() {
		float end = (currentTarget != null && currentTarget == moveTarget) ? 1 : 0;
		return Mathf.Lerp(startOverview, end, Mathf.SmoothStep(0, 1, progress));
	}

	public void Overview() {
		SetTarget(moveTarget.gameObject);
	}

	/// <summary>
	/// Holds the camera where it is now; the next SetTarget moves on from here.
	/// </summary>
	public void UseTempTargetNow() {
		tempTarget.transform.position = transform.position;
		tempTarget.transform.rotation = transform.rotation;
		InstantlySetTarget(tempTarget);
	}

	/// <summary>
	/// Puts the overview spot back where the camera started.
	/// </summary>
	public void ResetMoveTarget() {
		moveTarget.transform.position = homePos;
		moveTarget.transform.rotation = homeRot;
	}

	public void SkipFade() {
	}

	protected void LateUpdate() {
		if(progress < 1) {
			progress = Mathf.Min(1, progress + Time.deltaTime / moveTime);
		}
		Apply();
	}

	private void Apply() {
		if(currentTarget == null) {
			return;
		}
		float t = Mathf.SmoothStep(0, 1, progress);
		transform.position = Vector3.Lerp(startPos, currentTarget.transform.position, t);
		transform.rotation = Quaternion.Slerp(startRot, currentTarget.transform.rotation, t);
	}
}
