using UnityEngine;
using UnityEngine.Analytics;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System;

public class FlurryHandler: MonoBehaviour
{
    [HideInInspector]
    public static FlurryHandler instance;

    public static String key;
    public string apiKey;
    public string apiKeyFree;

    public string apiKeyAndroidGoogle;
    public string apiKeyAndroidGoogleFree;
    public string apiKeyAndroidAmazon;
    public string apiKeyAndroidAmazon2;
    public string apiKeyAndroidAmazonFree;

    private bool flurryActive = false;

    private string tmpKeys;
    private string tmpObjects;
    private bool sessionActive = false;

    private AndroidJavaClass cls_FlurryAgent;

    private Dictionary<string, int> sessionEventCounts = new Dictionary<string, int>();

	[DllImport("__Internal", EntryPoint="_Flurry_startSession")]
	private static extern void _Flurry_startSession(string appName);
	[DllImport("__Internal")]
	private static extern void _Flurry_trackEvent(string eventName);
	[DllImport("__Internal")]
	private static extern void _Flurry_trackEventWithParameters(string eventName, string objects, string keys);
	[DllImport("__Internal")]
	private static extern void _Flurry_startTimedEvent(string eventName);
	[DllImport("__Internal")]
	private static extern void _Flurry_startTimedEventWithParameters(string eventName, string objects, string keys);
	[DllImport("__Internal")]
	private static extern void _Flurry_endTimedEvent(string eventName);

    public void Awake()
    {
        instance = this;

#if UNITY_ANDROID
        key = apiKeyAndroidGoogleFree;
        StartSession();
#endif
    }

    void OnApplicationPause(bool _pause)
    {
        if (!_pause)
        {
            StartSession();
        }
        else
        {
            EndSession();
        }
    }

    void StartSession()
    {
        if (!flurryActive) return;
        Debug.Log("Flurryhandler.StartSession");
        sessionActive = true;

#if UNITY_ANDROID
        cls_FlurryAgent = new AndroidJavaClass("com.flurry.android.FlurryAgent");
        if (flurryActive)
        {
            using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                instance.cls_FlurryAgent.CallStatic("onStartSession", obj_Activity, key);
            }
        }
#endif

#if UNITY_IPHONE || UNITY_EDITOR
		_Flurry_startSession(key);
#endif
    }

    void OnDestroy()
    {
        EndSession();
    }

    void EndSession()
    {
        if (!flurryActive || !sessionActive) return;
        sessionActive = false;

        Dictionary<string, object> newDic = new Dictionary<string, object>();

        foreach (var pair in sessionEventCounts)
        {
            newDic.Add(pair.Key, pair.Value.ToString());
        }
        LogEvent("Close", newDic);


#if UNITY_ANDROID
        using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            instance.cls_FlurryAgent.CallStatic("onEndSession", obj_Activity);
        }
#endif
    }

    public static void AddSessionEvent(string _name, int _num, bool _overwriteNum)
    {
        if (!instance.flurryActive || !instance.sessionActive) return;
        int nr = 0;
        if (instance.sessionEventCounts.TryGetValue(_name, out nr))
        {
            instance.sessionEventCounts.Remove(_name);
        }
        instance.sessionEventCounts.Add(_name, _overwriteNum ? _num : nr + _num);
    }

    public static void LogEvent(string _eventName)
    {
        Analytics.CustomEvent(_eventName);
        if (!instance.flurryActive || !instance.sessionActive) return;
#if UNITY_ANDROID
        instance.cls_FlurryAgent.CallStatic("logEvent", _eventName);
#endif

#if UNITY_IPHONE || UNITY_EDITOR
		_Flurry_trackEvent(_eventName);
#endif
    }

    public static void LogEvent(string _eventName, string _key, string _value)
    {
        Analytics.CustomEvent(_eventName, new Dictionary<string, object>
        {
            { _key, _value},
        });

        if (!instance.flurryActive || !instance.sessionActive) return;

        Dictionary<String, object> dicParam = new Dictionary<string, object>();
        dicParam.Add(_key, _value);

        LogEventAndroid(_eventName, dicParam, false);
#if UNITY_IPHONE || UNITY_EDITOR
		ParseParameters(new Dictionary<string, string> {{_key, _value}});
		_Flurry_trackEventWithParameters(_eventName, instance.tmpObjects, instance.tmpKeys);
#endif
    }

    public static void LogEvent(string _eventName, Dictionary<string, object> _params)
    {
        Analytics.CustomEvent(_eventName, _params);

        if (!instance.flurryActive || !instance.sessionActive) return;

        LogEventAndroid(_eventName, _params, false);
    }

    public static void StartTimedEvent(string _eventName)
    {
        if (!instance.flurryActive || !instance.sessionActive) return;
#if UNITY_ANDROID
        instance.cls_FlurryAgent.CallStatic("logEvent", _eventName, true);
#endif

#if UNITY_IPHONE || UNITY_EDITOR
		_Flurry_startTimedEvent(_eventName);
#endif
    }

    public void StartTimedEvent(string _eventName, string _key, string _value)
    {
        if (!instance.flurryActive || !instance.sessionActive) return;

        Dictionary<String, object> dicParam = new Dictionary<string, object>();
        dicParam.Add(_key, _value);

        LogEventAndroid(_eventName, dicParam, true);
#if UNITY_IPHONE || UNITY_EDITOR
		ParseParameters(new Dictionary<string, string> {{_key, _value}});
		_Flurry_startTimedEventWithParameters(_eventName, instance.tmpObjects, instance.tmpKeys);
#endif
    }

    public static void StartTimedEvent(string _eventName, Dictionary<string, object> _params)
    {
        if (!instance.flurryActive || !instance.sessionActive) return;

        LogEventAndroid(_eventName, _params, true);
    }

    public static void EndTimedEvent(string _eventName)
    {
        if (!instance.flurryActive || !instance.sessionActive) return;
#if UNITY_ANDROID
        instance.cls_FlurryAgent.CallStatic("endTimedEvent", _eventName);
#endif

#if UNITY_IPHONE || UNITY_EDITOR
		_Flurry_endTimedEvent(_eventName);
#endif
    }

    private static void ParseParameters(Dictionary<string, string> _params)
    {
        instance.tmpKeys = string.Empty;
        instance.tmpObjects = string.Empty;
        foreach (KeyValuePair<string, string> item in _params)
        {
            instance.tmpKeys += item.Key + "|";
            instance.tmpObjects += item.Value + "|";
        }
    }

    private static void ParseIntParameters(Dictionary<string, int> _params)
    {
        instance.tmpKeys = string.Empty;
        instance.tmpObjects = string.Empty;
        foreach (KeyValuePair<string, int> item in _params)
        {
            instance.tmpKeys += item.Key + "|";
            instance.tmpObjects += item.Value.ToString() + "|";
        }
    }

    static void LogEventAndroid(string eventId, Dictionary<string, object> parameters, bool timed)
    {
#if UNITY_ANDROID
        using (AndroidJavaObject hashMap = new AndroidJavaObject("java.util.HashMap"))
        {
            IntPtr putMethod = AndroidJNIHelper.GetMethodID(hashMap.GetRawClass(), "put", "(Ljava/lang/Object;Ljava/lang/Object;)Ljava/lang/Object;");
            object[] args = new object[2];
            foreach (KeyValuePair<string, object> datum in parameters)
            {
                using (AndroidJavaObject k = new AndroidJavaObject("java.lang.String", datum.Key))
                using (AndroidJavaObject v = new AndroidJavaObject("java.lang.String", datum.Value))
                {
                    args[0] = k;
                    args[1] = v;
                    AndroidJNI.CallObjectMethod(hashMap.GetRawObject(), putMethod, AndroidJNIHelper.CreateJNIArgArray(args));
                }
            }
            instance.cls_FlurryAgent.CallStatic("logEvent", eventId, hashMap);
        }
#endif
    }
}
