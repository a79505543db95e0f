/*
 * Adds a top-layer, initially disabled full-screen blocking rect to this object and registers
 * callbacks with NewsSystem: the lock toggles that rect, and each button click plays a click
 * sound.
 */
using UnityEngine;
using News;

public class NewsWrapper : MonoBehaviour
{
	public Font font;
	static UIBlockingRect block;
	
	// Use this for initialization
	private void Awake()
	{
		UIElement element = gameObject.AddComponent<UIElement>();
		element.zIndex = 99999;
		
		block = gameObject.AddComponent<UIBlockingRect>();
		block.checkFullscreen=true;
		block.enabled = false;
		
		NewsSystem.Setup(null, Lock, OnButtonClicked);
	}
	
	private static void Lock(bool _lock)
	{
		block.enabled = _lock;
	}
	
	static void OnButtonClicked(ClickTarget _buttonName)
	{
		SoundPlayer.Instance.Play(ESound.ButtonClick);
	}
}
