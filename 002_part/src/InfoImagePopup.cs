/*
 * Pauses the stroke minigame while its variation's info image is shown, then resumes it and closes
 * the popup when the popup closes itself.
 */
using UnityEngine;

public class InfoImagePopup : MonoBehaviour
{
	public GUITexture image;
	private StrokeMinigame strokeGame;

	protected void Start()
	{
		strokeGame = (StrokeMinigame)UnityEngine.Object.FindObjectOfType(typeof(StrokeMinigame));
		image.texture = strokeGame.currentVariation.infoImage;
		strokeGame.enabled = false;
	}

	public void OnCloseSelf(EventInfo _info)
	{
		strokeGame.enabled = true;
		MenuController.ClosePopup();
	}
}
