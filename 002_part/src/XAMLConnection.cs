/*
 * Logs once, on the first frame that onEvent is set; the done flag keeps later frames from logging
 * again.
 */
using UnityEngine;

public class XAMLConnection : MonoBehaviour {
	
	public delegate void OnEvent(object arg);
	public OnEvent onEvent;
	
	bool done;
	
	void Start () {
		
	}

	void Update () {
		if(onEvent != null && !done) {
			Debug.Log("XAMLConnection: event is set");
			done = true;
		}
	}
}
