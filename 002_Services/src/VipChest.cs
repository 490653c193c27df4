using System;
using Analytics.Tracker;

/// <summary>
/// Shop VIP daily chest, the VIP counterpart of DailyChest: claimable by VIP players once the
/// interval since the last claim has passed; everybody else sees it unavailable.
/// </summary>
public class VipChest : DailyChest
{
    /// <summary>
    /// No stored claim time counts as claimable, as for the free chest.
    /// </summary>
    protected override string GetRemainingTime()
    {
        if (!GamePreferences.Instance.UserVip)
        {
            SetAvailable(false);
            return LocalizationService.Instance.GetTextByKey("chest_unavailable");
        }
        DateTime? lastClaimTime = GamePreferences.Instance.UserVipChestTime;
        if (lastClaimTime != null)
        {
            TimeSpan timeRemaining = lastClaimTime.Value.Add(new TimeSpan(hours, minutes, 0)).Subtract(DateTime.UtcNow.Add(new TimeSpan(elapsedHours, elapsedMinutes, elapsedSeconds)));
            if (timeRemaining.TotalSeconds > 0)
            {
                SetAvailable(false);
                return timeRemaining.Hours.FormatTime(timeRemaining.Minutes, timeRemaining.Seconds);
            }
        }
        SetAvailable(true);
        return 0.FormatTime(0, 0);
    }

    private void SetAvailable(bool available)
    {
        unavailableChest.SetActive(!available);
        availableChest.SetActive(available);
    }

    public override void OnAvailableChestPressed()
    {
        Chest chest = NewChest(Chest.ETypeStatus.vip_chest);

        // -3 makes the reveal screen restart the VIP chest timer when it closes.
        chestRevealScreen.ShowScreen(chest, -3);

        AnalyticsTracker.ShopDailyvipchestClaimed();
    }

    public override void OnUnavailableChestPressed()
    {
        chestDialog.ShowFromVipChest(this);
    }
}
