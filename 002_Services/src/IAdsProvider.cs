/*
 * Ad backend contract keyed by EAdsPlacement: for both interstitial ads and rewarded videos it can
 * check whether one is loaded, cache one, and show one with a completion callback.
 */
using UnityEngine;
using System;

public interface IAdsProvider
{
	void Initialize();
	void InitialCacheAds(MonoBehaviour parent);

	void Enable();
	void Disable();
	
	bool IsRewardedVideoLoaded(EAdsPlacement placement);
	bool IsInterstitialLoaded(EAdsPlacement placement);
	
	void ShowInterstitialAd(EAdsPlacement placement, Action callback);
	void ShowRewardedVideo(EAdsPlacement placement, Action<bool> callback);
	
	void CacheInterstitialAd(EAdsPlacement placement);
	void CacheRewardedVideo(EAdsPlacement placement);
	
	event Action OnLoadInterstitialFailed;
	event Action OnLoadRewardedVideoFailed;
}
