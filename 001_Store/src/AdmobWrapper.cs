/*
 * Handles ad requests without calling any ad network: interstitial shows and preloads are only
 * logged with running counts, and a rewarded request calls its loaded handler at once and later
 * pays a fixed reward through ShowAdd. The static entry points reach the object through the
 * instance stored in Start, so Start must have run before any of them is called. The deactivate
 * flag makes the interstitial and load paths return before logging.
 */
using UnityEngine;
using System;
using System.Collections;

public class AdmobWrapper : MonoBehaviour
{
    public string keyIOS;
    public string keyGoogle;
    public string keyRewardedIOS;
    public string keyRewardedGoogle;

    public GUIStyle styleTestWarning = null;

    private float lastIntertitial;

    private static AdmobWrapper instance = null;
    private string key;

    private static float CHECK_INTERVAL = 1f;
    private static float CHECK_TIMEOUT = 10.1f;
    public float minDelayInSeconds = 120;
    public float preloadDelayInSeconds = 100;

    private string testID;

    private int numLoaded = 0;
    private int numShown  = 0;

    public bool m_DeactivateAdmob = false;

    void Start()
    {
        instance = this;

        // With the default delay of 120, this puts the last interstitial at -120 seconds, a full
        // minimum delay before time zero.
        lastIntertitial = -minDelayInSeconds;

        m_DeactivateAdmob = false;

        Debug.Log("AdmobWrapper: Start() - disabled");
    }

    public void HandleAdClosed(object sender, EventArgs args)
    {
        Debug.Log("AdmobWrapper: HandleAdClosed()");
    }

    void Init()
    {

    }

    public void OnDestroy()
    {
    }

    public static void ShowIntertitial()
    {
        if (instance.m_DeactivateAdmob)
        {
            return;
        }
        // The pre-increment counts before logging, so the first call logs nr.1.
        Debug.Log("AdmobWrapper: ShowIntertitial() - inactive nr." + ++instance.numShown);
    }

    void LoadNew()
    {
        if (instance.m_DeactivateAdmob)
        {
            return;
        }
        Debug.Log ("AdmobWrapper: LoadNew() " + instance.key + " nr." + ++numLoaded);
    }

    /// <summary>
    /// Runs only when started as a coroutine; with the default 100 it waits 100 seconds, then calls
    /// LoadNew once.
    /// </summary>
    public IEnumerator PreloadTimer()
    {
        yield return new WaitForSeconds(preloadDelayInSeconds);
        LoadNew();
    }

    public static void DeactivateAdmob(bool _deactivate)
    {
        // Throws a NullReferenceException if Start has not yet set the instance.
        instance.m_DeactivateAdmob = _deactivate;
    }

    private static Action<string, double> m_RewardBasedAdRewardHandler;
    private static Action m_RewardBasedAdLoadedHandler;

    /// <summary>
    /// The reward handler is stored before the loaded handler runs, so showing from inside it
    /// rewards this request.
    /// </summary>
    public static void RewardBasedAdRequest(Action _loadedHandler, Action<string, double> _rewardHandler)
    {
        m_RewardBasedAdRewardHandler = _rewardHandler;
        // The loaded handler runs synchronously, inside this call.
        _loadedHandler();
    }

    public static void ShowAdd()
    {
        // The reward is always 25 "Energie"; calling this before any RewardBasedAdRequest invokes
        // a null delegate and throws.
        m_RewardBasedAdRewardHandler("Energie", 25);
    }
}
