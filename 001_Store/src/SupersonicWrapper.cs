using UnityEngine;
using System;

/// <summary>
/// Ad hooks with empty bodies, so every call has no effect.
/// </summary>
public class SupersonicWrapper : MonoBehaviour{
	
	static SupersonicWrapper m_Instance = null;
	
	private float m_LastInterstitial;

	public string m_KeyIOS;
	public string m_KeyGoogle;
	public string m_KeyAmazon;

	private string m_Key;
	private string m_RewardedKey;

	public string m_PlacementID = "DefaultInterstitial";
	public string m_RewardedPlacementID = "DefaultRewardedVideo";
	
	private float m_MinDelayInSeconds = 10.0f;
	
	private bool m_InterstitialAutoplay;
	private bool m_InterstitialNeedsReload = true;
	
	public bool m_DeactivateSupersonic;
	
	private static Action<string, float> m_RewardBasedAdRewardHandler;
	private static Action<bool> m_RewardBasedAdLoadedHandler;
	
	private bool m_RewardedReceiveReward;
	private bool m_RewardedAdClosed;
	private string m_RewardedCurrentPlacementName;
	private float m_RewardedCurrentReward;
	
	#region unity callbacks
	private void Start(){
	}
	
	private void EnableInterstitials(){
	}
	#endregion
	#region publicly available static functions
	public static void RewardBasedAdRequest(Action<bool> _loadedHandler, System.Action<string, float> _rewardHandler){
	}
	/// <summary>
	/// Always false, so callers never get a rewarded ad through this class.
	/// </summary>
	public static bool RewardBasedAdAvailable(){
		return false;
	}
    public static void RewardBasedAdShow(){
	}
	
	public static void LoadInterstitials(bool _autoplay){
	}
	
	public static void ShowInterstitials(){
	}
	
	public static void DeactivateSupersonic(bool _deactivate){
	}

	/// <summary>
	/// Overload with a parameterless loaded handler and a double reward, beside the bool and float
	/// form above.
	/// </summary>
	public static void RewardBasedAdRequest(Action _loadedHandler, System.Action<string, double> _rewardHandler){
	}

	public static void ShowAdd(){
	}
	#endregion
}
