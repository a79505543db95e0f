using UnityEngine;

/// <summary>
/// A flash over a bar: PlayAni shows the UITexture of this object and scales it from startScale to
/// endScale over duration seconds, then hides it again.
/// </summary>
public class AniOverlay : MonoBehaviour {
	public Vector2 startScale = Vector2.one;
	public Vector2 endScale = Vector2.one;
	private float duration = 0.5f;

	private UITexture tex;
	private float time = -1;

	protected void Awake() {
		tex = GetComponent<UITexture>();
		tex.enabled = false;
	}

	public void PlayAni() {
		time = 0;
		tex.scale = startScale;
		tex.enabled = true;
	}

	protected void Update() {
		if(time < 0) {
			return;
		}
		time += Time.deltaTime;
		float t = Mathf.Clamp01(time / duration);
		tex.scale = Vector2.Lerp(startScale, endScale, t);
		if(t >= 1) {
			time = -1;
			tex.enabled = false;
		}
	}
}
