using UnityEngine;
using System.Collections;

public class QualitySetter : MonoBehaviour {

	// Use this for initialization
	void Awake () {

		bool lowQuality = false;

		// Uses the longer screen side, so orientation does not matter. For example, 720x1080 gives
		// 1080, which means medium whatever the memory.
		if(SystemInfo.systemMemorySize < 400 || Mathf.Max(Screen.height, Screen.width) < 800 || lowQuality) {
			SetQualityLevel("low");
		}else if(SystemInfo.systemMemorySize < 800 || Mathf.Max(Screen.height, Screen.width) < 1200) {
			SetQualityLevel("medium");
		}else {
			SetQualityLevel("high");
		}
        Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Small);
        Handheld.StartActivityIndicator();
        StartCoroutine(Load());
	}

	/// <summary>
	/// The name must match a quality level exactly. With no match, the level stays as it was.
	/// </summary>
	void SetQualityLevel(string _level){
		string[] names = QualitySettings.names;
		for(int i = 0; i < names.Length; i++) {
			if(_level.CompareTo(names[i]) == 0) {
				QualitySettings.SetQualityLevel(i);
				break;
			}
		}
	}

    IEnumerator Load()
    {
        bool testResourceLoaded = false;

        // Polls every half second until "test" loads.
        while (!testResourceLoaded)
        {
            yield return new WaitForSeconds(0.5f);

            if (Resources.Load("test") != null)
            {
                testResourceLoaded = true;
            }
        }

        yield return new WaitForSeconds(0);

        Application.LoadLevel(1);
    }
}
