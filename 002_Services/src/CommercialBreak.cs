using Analytics.Tracker;
using Services.TimeServices;
using UnityEngine;

/// <summary>
/// The interstitial ad between runs, shown at most once per ad pause of CommercialBreakTimer.
/// </summary>
public class CommercialBreak : MonoBehaviour
{
    /// <summary>
    /// Returns true when the ad was shown; the timer then starts a new pause.
    /// </summary>
    public bool Show()
    {
        if (!MonoSingleton<CommercialBreakTimer>.Instance.NeedShowCommercialBreak || !AdManager.Instance.IsInterstitialLoaded(EAdsPlacement.CommercialBreak))
        {
            return false;
        }
        AdManager.Instance.ShowInterstitialAd(EAdsPlacement.CommercialBreak);
        AnalyticsTracker.InterstitialGameoverShown();
        MonoSingleton<CommercialBreakTimer>.Instance.StartTimer();
        return true;
    }
}
