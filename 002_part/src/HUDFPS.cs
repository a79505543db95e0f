using UnityEngine;

/// <summary>
/// Frames-per-second label in the top-left corner, averaged over updateInterval seconds.
/// </summary>
public class HUDFPS : MonoBehaviour {
	private float updateInterval = 0.5f;

	private float timeLeft;
	private float accum;
	private int frames;
	private string text = string.Empty;

	protected void Update() {
		if(Time.deltaTime <= 0) {
			return;
		}
		timeLeft -= Time.deltaTime;
		accum += Time.timeScale / Time.deltaTime;
		frames++;
		if(timeLeft <= 0) {
			text = (accum / frames).ToString("F1") + " FPS";
			timeLeft = updateInterval;
			accum = 0;
			frames = 0;
		}
	}

	protected void OnGUI() {
		GUI.Label(new Rect(5, 5, 120, 20), text);
	}
}
