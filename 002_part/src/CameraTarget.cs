using UnityEngine;

/// <summary>
/// A place and view for the main camera (this transform's position and rotation). With fade set,
/// CameraControl reaches it by fading out and in instead of moving there.
/// </summary>
public class CameraTarget : MonoBehaviour {
	public bool fade = false;
}
