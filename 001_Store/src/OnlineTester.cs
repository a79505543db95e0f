using UnityEngine;
using System.Collections.Generic;
public class OnlineTester : MonoBehaviour
{
	public static bool online { get; protected set; }
	private static OnlineTester instance;

	public bool editorOnline;

	private List<OnlineStateChangeDelegate> callbacks;
	
	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		callbacks = new List<OnlineStateChangeDelegate>();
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
				// A callback that adds or removes a delegate during this loop changes Count while
				// iterating.
				for (int i = 0; i < callbacks.Count; i++)
				{
					callbacks[i].Invoke(online);
				}
			}
		}
	}
}
