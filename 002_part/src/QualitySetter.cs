/*
 * Boot-time loader: it picks a quality preset from memory size and the longer screen side, and
 * shows an activity indicator. On Android it checks for the main expansion file, starting its
 * download if it is missing. It then polls every half second until the "test" resource loads, and
 * loads scene 1.
 */
using UnityEngine;
using System.Collections;

public class QualitySetter : MonoBehaviour {
	
	bool m_DownloadStarted;
	
	void Awake() {
		
		bool newQHDls = false;

		m_DownloadStarted = false;

		// Example: under 400 MB or under 800 pixels gives low regardless of the other value; 600
		// MB on a 1920-pixel screen gives medium; 1024 MB on 1280 pixels gives high.
		if(SystemInfo.systemMemorySize < 400 || Mathf.Max(Screen.height, Screen.width) < 800) {
			SetQualityLevel("low");
		}
		else if(SystemInfo.systemMemorySize < 800 || Mathf.Max(Screen.height, Screen.width) < 1200 || newQHDls) {
			SetQualityLevel("medium");
		}
		else {
			SetQualityLevel("high");
		}

		Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Large);
        Handheld.StartActivityIndicator();
		
		StartCoroutine(LoadLevel());
	}
	
    void OnApplicationFocus(bool hasFocus){
    }
    
    void OnGUI() {
		string expPath = GooglePlayDownloader.GetExpansionFilePath();
	    if (expPath == null)
		{
			// This label is drawn on every GUI pass while no expansion path is available.
			GUI.Label(new Rect(10, 10, Screen.width-10, 20), "External storage is not available!");
	    }
    }
    
    void SetQualityLevel(string _level) {
		string[] qualityNames = QualitySettings.names;
        for(int i = 0 ; i < qualityNames.Length ; i++) {
            // A name with no matching quality setting leaves the quality level unchanged.
            if(_level.CompareTo(qualityNames[i]) == 0) {
                QualitySettings.SetQualityLevel(i);
                break;
            }
        }
    }
    
    IEnumerator LoadLevel() {
		
		if (GooglePlayDownloader.RunningOnAndroid()) {
		
			print("check OBB loading");
			bool expansionFilePresent = false;
			string expPath = GooglePlayDownloader.GetExpansionFilePath();

			if(expPath == null) {
				print("no expansion path found");
			} else {

				string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
				if(mainPath != null) {
					print("OBB downloaded");
				} else {
					if(m_DownloadStarted && mainPath == null) {
						print("still downloading...");
						yield break;
					}
					if(mainPath == null) {
						print("fetch OBB loading");
						// The fetch is started without waiting for it; the polling loop below
						// holds the scene load until the test resource can be loaded.
						GooglePlayDownloader.FetchOBB();
						m_DownloadStarted = true;
					}
				}
			}
		}
		
		bool testResourceLoaded = false;
		while(!testResourceLoaded) {
			yield return new WaitForSeconds(0.5f);
			print ("waiting for resource");
			if(Resources.Load("test") != null) {
				testResourceLoaded = true;
			}
		}

		print("Preload complete");
        yield return new WaitForSeconds(0.0f);
        Application.LoadLevel(1);
    }
}
