/*
 * Runs UpdateVisibility once in Start and again on the first Update after every OnEnable.
 */
using UnityEngine;

public class UIMenu : MonoBehaviour {

	protected void Start()
	{
		UpdateVisibility();
	}

	private bool updateThisFrame = false;
	protected void OnEnable()
	{
		// The refresh is deferred to the next Update rather than run inside OnEnable.
		updateThisFrame = true;
	}

	protected void Update()
	{
		if (updateThisFrame)
		{
			updateThisFrame = false;
			UpdateVisibility();
		}
	}
	
	private void UpdateVisibility()
	{
	}
}
