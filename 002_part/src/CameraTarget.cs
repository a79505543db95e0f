using UnityEngine;

/// <summary>
/// A place and view for the main camera (this transform's position and rotation).
/// </summary>
public class CameraTarget : MonoBehaviour {
}
