/*
 * Per-popup flags that the menu controller reads when opening and closing a popup, plus a helper
 * that disables every blocking rect under it.
 */
using UnityEngine;

public class Popup : MonoBehaviour {
	
	public PopupType type;
	public bool pauseOnOpen;
	public bool pauseOnClose;
	public bool hideIngameMenuWhenOpen;
	
	public void DisableBlockingRects() {
		UIBlockingRect[] blockingRects = gameObject.GetComponentsInChildren<UIBlockingRect>();
		for(int i = 0 ; i < blockingRects.Length ; i++) {
			blockingRects[i].enabled = false;
		}
	}
}
