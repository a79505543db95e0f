using UnityEngine;

/// <summary>
/// Maps the UI layout (a 1024x768 target screen, y up from the bottom) to screen pixels with one
/// uniform scale, the smaller of the two axis ratios, so the whole layout stays visible.
/// </summary>
public static class UIScaleManager {

	private static Vector2 targetScreenSize = new Vector2(1024f, 768f);

	public static Vector2 GetTargetScreenSize() {
		return targetScreenSize;
	}

	public static float GetScale() {
		return Mathf.Min(Screen.width / targetScreenSize.x, Screen.height / targetScreenSize.y);
	}

	/// <summary>
	/// Layout units to pixels, e.g. at scale 2 the rect (10, 20, 30, 40) becomes (20, 40, 60, 80).
	/// </summary>
	public static Rect ApplyScaleInfo(Rect _rect) {
		float s = GetScale();
		return new Rect(_rect.x * s, _rect.y * s, _rect.width * s, _rect.height * s);
	}

	/// <summary>
	/// Pixels back to layout units; the inverse of ApplyScaleInfo.
	/// </summary>
	public static Rect ReverseApplyScaleInfo(Rect _rect) {
		float s = GetScale();
		return new Rect(_rect.x / s, _rect.y / s, _rect.width / s, _rect.height / s);
	}
}
