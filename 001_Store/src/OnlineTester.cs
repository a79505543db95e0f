using UnityEngine;
using System.Collections.Generic;
public class OnlineTester : MonoBehaviour
{
	public static bool online { get; protected set; }
	private static OnlineTester instance;

	public bool editorOnline;

	// Made with the object, so callbacks can be added before Start.
	private List<OnlineStateChangeDelegate> callbacks = new List<OnlineStateChangeDelegate>();
	
	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		// False at start: the first state is recorded without callbacks, which also suits an empty
		// list.
		CheckOnline(false);
	}

	void Update()
	{
		CheckOnline(true);
	}

	public static void AddCallback(OnlineStateChangeDelegate _callback)
	{
		instance.callbacks.Add(_callback);
	}

	public static void RemoveCallback(OnlineStateChangeDelegate _callback)
	{
		instance.callbacks.Remove(_callback);
	}

	void CheckOnline(bool _callbacks)
	{
		bool wasOnline = online;
		// Polled every frame; only the reachability flag is read, so a reachable network does not
		// prove a server is reachable.
		online = (NetworkReachability.NotReachable != Application.internetReachability);

// only callback on change
		if (wasOnline != online)
		{
			Debug.Log(online ? "OnlineTester: now online" : "OnlineTester: now offline");
			if (_callbacks)
			{
				// A copy is walked, so a callback that adds or removes a delegate skips no other.
				OnlineStateChangeDelegate[] current = callbacks.ToArray();
				for (int i = 0; i < current.Length; i++)
				{
					current[i].Invoke(online);
				}
			}
		}
	}
}
