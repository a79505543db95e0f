using UnityEngine;

/// <summary>
/// Frames-per-second label; Game only finds it and disables it, so it shows nothing.
/// </summary>
public class HUDFPS : MonoBehaviour {
}
