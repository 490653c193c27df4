using System;

/// <summary>
/// Shows the ad network's rewarded videos and interstitials through its IAdsProvider, counts the
/// ones shown this session and loads the next ad of a placement once one has been shown.
/// </summary>
public class AdManager : MonoSingleton<AdManager>
{
    private IAdsProvider _adsProvider;

    public int InterstitialShowCount { get; private set; }

    public int RewardVideoShowCount { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        _adsProvider = new AdNetworkAdsProvider();
        _adsProvider.Initialize();
        _adsProvider.InitialCacheAds(this);
    }

    public bool IsRewardedVideoLoaded(EAdsPlacement placement)
    {
        return _adsProvider.IsRewardedVideoLoaded(placement);
    }

    public bool IsInterstitialLoaded(EAdsPlacement placement)
    {
        return _adsProvider.IsInterstitialLoaded(placement);
    }

    /// <summary>The callback tells whether the video was watched to its end.</summary>
    public void ShowRewardedVideoAd(EAdsPlacement placement, Action<bool> callback)
    {
        RewardVideoShowCount++;
        _adsProvider.ShowRewardedVideo(placement, watched =>
        {
            _adsProvider.CacheRewardedVideo(placement);
            callback(watched);
        });
    }

    public void ShowInterstitialAd(EAdsPlacement placement)
    {
        InterstitialShowCount++;
        _adsProvider.ShowInterstitialAd(placement, () => _adsProvider.CacheInterstitialAd(placement));
    }
}
