/*
 * Static entry points for requesting, showing and deactivating ads. Every body is empty, so calls
 * do nothing.
 */
using UnityEngine;
using System;
using UnityEngine.Purchasing;

public class UnityAdsWrapper : MonoBehaviour {

	public static void RequestAd(Action _loadHandler, Action<string,double> _rewardHandler){}
	public static void ShowAd(){}
	public static void DeactivateAds(bool _active) {}
}
