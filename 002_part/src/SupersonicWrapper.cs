/*
 * Keeps per-platform keys, placement names and ad state in fields and offers static calls for
 * interstitial and rewarded ads. Every method body here is empty, and RewardBasedAdAvailable
 * always reports false. As a result, no ad is loaded or shown, and no handler passed in is ever
 * called.
 */
using UnityEngine;


/// <summary>
/// Wrapper for Supersonic addon. Handles interstitial and reward video ads.
/// </summary>
public class SupersonicWrapper : MonoBehaviour {

    public string m_KeyIOS;
    public string m_KeyGoogle;
    public string m_KeyAmazon;

    /// <summary>
    /// Unity serializes these public fields, so a value set in the inspector replaces these default
    /// placement names.
    /// </summary>
    public string m_PlacementID = "DefaultInterstitial";
    public string m_RewardedPlacementID = "DefaultRewardedVideo";

    private float m_LastInterstitial = 0;
    private float m_MinDelayInSeconds = 10.0f;

    private string m_Key = null;
    private string m_RewardedKey = null;
    private bool m_InterstitialNeedsReload = true;
    private bool m_InterstitialAutoplay = false;

    public bool m_DeactivateSupersonic = false;

    private static SupersonicWrapper m_Instance = null;
    /// <summary>
    /// These static handler types match the float-based RewardBasedAdRequest overload, not the
    /// double-based one.
    /// </summary>
    private static System.Action<string, float> m_RewardBasedAdRewardHandler;
    private static System.Action<bool> m_RewardBasedAdLoadedHandler;
    private bool m_RewardedReceiveReward = false;
    private bool m_RewardedAdClosed = false;
    private string m_RewardedCurrentPlacementName;
    private float m_RewardedCurrentReward;

    private void Start()
    {

    }

    private void EnableInterstitials()
    {

    }

    public static void RewardBasedAdRequest(System.Action<bool> _loadedHandler, System.Action<string, float> _rewardHandler)
    {

    }

    public static bool RewardBasedAdAvailable()
    {
        return false;
    }

    public static void RewardBasedAdShow()
    {

    }

    public static void LoadInterstitials(bool _autoplay)
    {

    }

    public static void ShowInterstitials()
    {

    }

    public static void DeactivateSupersonic(bool _deactivate)
    {

    }

    /// <summary>
    /// Differs from the first overload only in its handler types: a parameterless loaded callback
    /// and a double reward amount.
    /// </summary>
    public static void RewardBasedAdRequest(System.Action _loadedHandler, System.Action<string, double> _rewardHandler)
    {

    }

    public static void ShowAdd()
    {

    }

} 
