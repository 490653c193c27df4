// Stands in for the ad network SDK behind IAdsProvider: ads load at once and play to the end, unless a test says otherwise.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AdNetworkAdsProvider : IAdsProvider
{
    private readonly HashSet<EAdsPlacement> _loadedVideos = new HashSet<EAdsPlacement>();
    private readonly HashSet<EAdsPlacement> _loadedInterstitials = new HashSet<EAdsPlacement>();
    private readonly HashSet<EAdsPlacement> _unavailable = new HashSet<EAdsPlacement>();
    private bool _enabled;

    public event Action OnLoadInterstitialFailed;
    public event Action OnLoadRewardedVideoFailed;

    /// <summary>Set by a test: the viewer closes rewarded videos before their end.</summary>
    public bool SkipVideos { get; set; }

    /// <summary>Set by a test: the network has no ad for the placement (the cached ones are dropped).</summary>
    public void SetAvailable(EAdsPlacement placement, bool available)
    {
        if (available)
        {
            _unavailable.Remove(placement);
            return;
        }
        _unavailable.Add(placement);
        _loadedVideos.Remove(placement);
        _loadedInterstitials.Remove(placement);
    }

    public void Initialize()
    {
        _enabled = true;
    }

    public void InitialCacheAds(MonoBehaviour parent)
    {
        foreach (EAdsPlacement placement in Enum.GetValues(typeof(EAdsPlacement)))
        {
            CacheInterstitialAd(placement);
            CacheRewardedVideo(placement);
        }
    }

    public void Enable()
    {
        _enabled = true;
    }

    public void Disable()
    {
        _enabled = false;
    }

    public bool IsRewardedVideoLoaded(EAdsPlacement placement)
    {
        return _enabled && _loadedVideos.Contains(placement);
    }

    public bool IsInterstitialLoaded(EAdsPlacement placement)
    {
        return _enabled && _loadedInterstitials.Contains(placement);
    }

    public void ShowInterstitialAd(EAdsPlacement placement, Action callback)
    {
        if (IsInterstitialLoaded(placement))
        {
            _loadedInterstitials.Remove(placement);
            callback?.Invoke();
        }
    }

    public void ShowRewardedVideo(EAdsPlacement placement, Action<bool> callback)
    {
        bool shown = IsRewardedVideoLoaded(placement);
        _loadedVideos.Remove(placement);
        callback?.Invoke(shown && !SkipVideos);
    }

    public void CacheInterstitialAd(EAdsPlacement placement)
    {
        if (_unavailable.Contains(placement))
        {
            OnLoadInterstitialFailed?.Invoke();
            return;
        }
        _loadedInterstitials.Add(placement);
    }

    public void CacheRewardedVideo(EAdsPlacement placement)
    {
        if (_unavailable.Contains(placement))
        {
            OnLoadRewardedVideoFailed?.Invoke();
            return;
        }
        _loadedVideos.Add(placement);
    }
}
