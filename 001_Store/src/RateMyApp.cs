using UnityEngine;

public class RateMyApp: MonoBehaviour
{
	public int showRatePopupAfterNStarts = 10;

	public string appIdFreeIos = "YOUR_FREE_IOS_APP_ID";
	public string appIdFullIos = "YOUR_FULL_IOS_APP_ID";
	public string appIdFreeAmazon = "YOUR_FREE_AMAZON_APP_ID";
	public string appIdFullAmazon = "YOUR_FULL_AMAZON_APP_ID";
	
	public string appIdFreeGoogle = "YOUR_FREE_GOOGLE_APP_ID";
	public string appIdFullGoogle = "YOUR_FULL_GOOGLE_APP_ID";

	private static string key = "RateMyAppStarts";

	private static string urlIosOld = "itms-apps://ax.itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?type=Purple+Software&id=";
	private static string urlIos7 = "itms-apps://itunes.apple.com/app/id";
	private static string urlAmazon = "http://www.amazon.de/gp/aw/cr/";
	private static string urlGoogle = "https://play.google.com/store/apps/details?id=";

	private static string urlIos = string.Empty;

	protected void Start ()
	{
		int nr = PlayerPrefs.GetInt(key);
		nr ++;
		PlayerPrefs.SetInt(key, nr);
		Debug.Log("rate my app: starts=" + nr);
		FlurryHandler.LogEvent("ratemyapp", "starts", nr.ToString());

		if (nr == showRatePopupAfterNStarts) 
		{
			Debug.Log("rate my app: show rating popup now!!!");
			ShowReviewPopup( gameObject.name );
		}


		urlIos = urlIosOld;

		if (urlIosOld.Length == 0 || urlIos7.Length == 0 || urlAmazon.Length == 0 || urlGoogle.Length == 0 || urlIos.Length == 0)
			Debug.LogError("rate my app urls are empty (this should never happen, not even in the editor)!");
	}

	public void ShowReviewPopup(string _receiverObjectName)//to be displayed at appropriate time
	{		
		string url = "error";
#if UNITY_ANDROID
			url = urlGoogle + appIdFreeGoogle;
#endif
		Debug.Log("rate my app urL: " + url);
		RateMyAppWrapper.SetITunesURL(url);
		string title = LocaManager.GetString("RATEMYAPP_TITLE");
		string message = LocaManager.GetString("RATEMYAPP_MESSAGE");
		string cancelBtnTitle = LocaManager.GetString("RATEMYAPP_BTN_REMIND");
		string yesBtnTitle = LocaManager.GetString("RATEMYAPP_BTN_RATENOW");
		string noBtnTitle = LocaManager.GetString("RATEMYAPP_BTN_IGNORE");
		RateMyAppWrapper.SetLocalizedStrings(title, message, cancelBtnTitle, yesBtnTitle, noBtnTitle);
		RateMyAppWrapper.AskForReview(_receiverObjectName);//pass object name (like in example)
	}
	
	public void OnRateMyAppButtonResult(string _message)
	{
		Debug.Log("rate my app button result: " + _message);
		int result = int.Parse(_message);
		switch (result)
		{
			case 0:
				Debug.Log("rate my app: button result = 0 (remind me later)");
				Result(0, "remind me later", "RateMyAppLater");
				break;
			case 1:
				Debug.Log("rate my app: button result = 1 (rate it now)");
				Result(999, "rate it now", "RateMyAppYes");
				break;
			case 2:
				Debug.Log("rate my app: button result = 2 (do not ask again)");
				Result(999, "do not ask again", "RateMyAppNo");
				break;
			case -1:
			default:
				Debug.Log("rate my app: button result = -1 (unknown)");
				Result(0, "unknown", null);
				break;
		}
	}
	
    void Result(int _starts, string _event, string _adjustIoEvent)
    {
		FlurryHandler.LogEvent("ratemyapp", "buttonstate", _event);
		PlayerPrefs.SetInt(key, _starts);
    }
}
