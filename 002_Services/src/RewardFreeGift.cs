using System.Collections;
using Analytics.Tracker;
using TMPro;
using UnityEngine;

/// <summary>
/// The free gift of a reward slot: free-gift coins the player gets for watching a rewarded video.
/// </summary>
public class RewardFreeGift : MonoBehaviour
{
    public TooltipHint notLoadedHint;
    [SerializeField] private TextMeshProUGUI coinsText;
    [SerializeField] private GameObject videoButton;

    private Chest _chest;
    private int _giftCoins;

    /// <summary>
    /// Coins earned by a watched video; zero until then. The slot banks them on Done.
    /// </summary>
    public int CollectedCoins { get; private set; }

    /// <summary>
    /// Rolls the gift between the chest's free-gift minimum and maximum, both included.
    /// </summary>
    public void Initialize(Chest chest)
    {
        _chest = chest;
        _giftCoins = Random.Range(chest.minFreeGiftCoins, chest.maxFreeGiftCoins + 1);
        CollectedCoins = 0;
        coinsText.text = _giftCoins.FormatToString();
        videoButton.SetActive(true);
        gameObject.SetActive(true);
    }

    public void OnWatchVideoPressed()
    {
        AudioController.instance.PlayButtonClick();
        if (AdManager.Instance.IsRewardedVideoLoaded(EAdsPlacement.ChestGift))
        {
            notLoadedHint.Reset();
            string location = _chest.GetAnalyticsReason();
            AnalyticsTracker.RewardedvideoChestsFreegiftOpened(location);
            AdManager.Instance.ShowRewardedVideoAd(EAdsPlacement.ChestGift, (watched) =>
            {
                if (watched)
                {
                    CollectedCoins = _giftCoins;
                    AnalyticsTracker.RewardedvideoChestsFreegiftWatched(location);
                    // The ad callback may come from another thread, so the view changes on the
                    // main one.
                    UnityMainThreadDispatcher.Instance().Enqueue(OnGiftCollected());
                }
                else
                {
                    AnalyticsTracker.RewardedvideoChestsFreegiftCanceled(location);
                }
            });
        }
        else
        {
            notLoadedHint.Show();
        }
    }

    private IEnumerator OnGiftCollected()
    {
        videoButton.SetActive(false);
        AudioController.instance.PlayChestItemCollected();
        yield break;
    }
}
