/*
 * Shows or hides a list of GameObjects to match OnlineTester.online, or its inverse for the
 * offline type. The objects are hidden at Start, and after that they are toggled only when the
 * tested state changes.
 */
using UnityEngine;

public class ConditionalActive : MonoBehaviour {

	public	ConditionalActiveType	type;
	public	GameObject[]			objects;
	private bool					state;

	// Use this for initialization
	void Start () {
		SetVisibility(false);
	}

	void Update () {
		bool last = state;

		switch(type) {
			case ConditionalActiveType.online:
				state = OnlineTester.online;
				break;
			case ConditionalActiveType.offline:
				state = !OnlineTester.online;
				break;
		}

		// SetActive runs only on a change, not every frame.
		if(state != last) {
			SetVisibility(state);
		}
	}

	public void SetVisibility(bool _visible) {
		for(int i = 0; i < objects.Length; ++i) {
			objects[i].SetActive(_visible);
		}
		state = _visible;
	}
}
