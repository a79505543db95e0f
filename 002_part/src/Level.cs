using System.Collections;
using UnityEngine;

/// <summary>
/// Root component of every level: registers itself as Game.level and fades the screen in from
/// black. The fade is drawn by the FullscreenRect below the MenuController. In the main menu level
/// it also brings up the main menu.
/// </summary>
public class Level : MonoBehaviour {
	private float fadeTime = 1.0f;

	[HideInInspector]
	public bool fadeFromBlackComplete = false;

	private FullscreenRect fade;

	protected virtual void Awake() {
		Game.level = this;
	}

	protected virtual void Start() {
		if(Application.loadedLevelName == "_lvl_mainmenu") {
			Game.GetMenuController().ShowMainMenu();
		}
		StartCoroutine(FadeFromBlack());
	}

	protected virtual void OnDestroy() {
		if(Game.level == this) {
			Game.level = null;
		}
	}

	/// <summary>
	/// Real time, so a popup that pauses the game does not keep the screen black.
	/// </summary>
	private IEnumerator FadeFromBlack() {
		float start = Time.realtimeSinceStartup;
		float t = 0;
		while(t < 1) {
			t = (Time.realtimeSinceStartup - start) / fadeTime;
			SetFadeAlpha(1 - Mathf.Clamp01(t));
			yield return null;
		}
		fadeFromBlackComplete = true;
	}

	/// <summary>
	/// 0 shows the level, 1 covers it in black.
	/// </summary>
	public void SetFadeAlpha(float _alpha) {
		if(fade == null) {
			fade = Game.GetMenuController().GetComponentInChildren<FullscreenRect>();
		}
		if(fade != null) {
			fade.color.a = (byte)(Mathf.Clamp01(_alpha) * 255);
		}
	}
}
