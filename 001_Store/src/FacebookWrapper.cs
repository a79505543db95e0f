using UnityEngine;

/// <summary>
/// Facebook content tracking wrapper.
/// </summary>
public class FacebookWrapper : MonoBehaviour {

	//--- Statics ---
	static FacebookWrapper m_Instance = null;

	//--- Members ---
	bool m_IsInitialized = false;


	/// <summary>
	/// Body is empty, so calling this records nothing; callers can invoke it before any instance
	/// exists.
	/// </summary>
	public static void LogEvent(string _event, string _parameter) {
	}

	void Start() {
	}

	void onInitComplete() {
	}

	void OnHideUnity(bool _isGameShown) {
	}
}
