/*
 * Runs a panel where the player adds time to a "double tickets" period, paying gems, watching a
 * rewarded video, or claiming a repeating VIP bonus. GamePreferences holds the shared state:
 * UserDoubleTicketsTime is the UTC end of the running period, and UserVipDoubleTicketsTime is the
 * last VIP claim. The slider sets the minutes and gem price in OnTicketAmountChanged, and the gem
 * purchase reads those values. All three reward paths go through OnPurchaseSuccessful, which
 * extends the stored end time. While the panel is enabled, a coroutine refreshes the countdown,
 * the VIP button and the price colour ten times per real second.
 */
using Analytics.Tracker;
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DoubleTickets : MonoBehaviour, MissingGemsDialogue.MissingGemsListener
{
    /// <summary>
    /// Static, so it is shared by every instance and lasts for the process. It counts the minutes
    /// earned from watched videos and is sent with each video analytics event.
    /// </summary>
    private static int _totalMinutesVideoReward;

    /// <summary>
    /// Kept so that OnDisable can stop the refresh loop, since a new loop starts on every OnEnable.
    /// </summary>
    private Coroutine _updateTicketCounterTimeCoroutine;

    public VipDialog vipDialog;
    public MissingGemsDialogue missingGems;
    public TextMeshProUGUI timeToAdd;
    public TextMeshProUGUI gemCost;
    public TextMeshProUGUI timeText;
    public TextMeshProUGUI vipButtonText;
    public Image vipButtonImage;
    public Sprite vipDisabled;
    public Sprite vipEnabled;
    public Sprite vipInactive;

    public Slider slider;
    public TooltipHint videoAdHint;

    public int videoAdMinuteReward;
    public int vipMinuteReward;
    public int vipIntervalHours;

    /// <summary>
    /// These values are added to DateTime.UtcNow in the countdown and VIP cooldown calculations.
    /// Any nonzero value moves the clock these use forward by that amount.
    /// </summary>
    [Header("Elapsed Time Testing")]
    public int elapsedHours;
    public int elapsedMinutes;
    public int elapsedSeconds;

    /// <summary>
    /// costInGems and minutesToAdd hold the values computed from the latest slider position, and
    /// the gem purchase reads them.
    /// </summary>
    private int costInGems;
    private int minutesToAdd;
    /// <summary>
    /// Cleared for 0.1 real seconds after each slider tick sound, which limits fast dragging to one
    /// tick per interval.
    /// </summary>
    private bool canPlaySound = true;

    private void OnEnable()
    {
        _updateTicketCounterTimeCoroutine = StartCoroutine(UpdateTicketCounterTime());
        // Prices the current slider value straight away, so costInGems and minutesToAdd are set
        // before any purchase button can be pressed.
        OnTicketAmountChanged(slider.value);
    }

    private void OnDisable()
    {
        if (_updateTicketCounterTimeCoroutine != null)
        {
            StopCoroutine(_updateTicketCounterTimeCoroutine);
            _updateTicketCounterTimeCoroutine = null;
        }
    }

    /// <summary>
    /// Uses WaitForSecondsRealtime, so the panel keeps refreshing even when Time.timeScale is 0.
    /// The loop only ends when OnDisable stops it.
    /// </summary>
    private IEnumerator UpdateTicketCounterTime()
    {
        while (true)
        {
            UpdateGemCostColor();
            timeText.text = GetRemainingTime();
            UpdateVipButton();
            yield return new WaitForSecondsRealtime(0.1f);
        }
    }

    private void UpdateVipButton()
    {
        if (GamePreferences.Instance.UserVip)
        {
            UpdateVipTimer();
        }
        else
        {
            vipButtonImage.sprite = vipInactive;
            vipButtonText.text = "+" + vipMinuteReward + " " + LocalizationService.Instance.GetTextByKey("time_minutes_long") + " / " + vipIntervalHours + LocalizationService.Instance.GetTextByKey("time_hours_short");
        }
    }

    /// <summary>
    /// The VIP bonus can be claimed again vipIntervalHours after the last claim. For example, a
    /// claim at 08:00 with an interval of 4 makes the bonus available at 12:00, and at 10:30 the
    /// button shows 01:30:00 remaining. If no claim has been recorded, the bonus counts as
    /// available.
    /// </summary>
    private void UpdateVipTimer()
    {
        DateTime? lastClaimTime = GamePreferences.Instance.UserVipDoubleTicketsTime;
        if (!lastClaimTime.HasValue)
        {
            vipButtonImage.sprite = vipEnabled;
            vipButtonText.text = "+" + vipMinuteReward + " " + LocalizationService.Instance.GetTextByKey("time_minutes_long");
            return;
        }
        DateTime claimTime = lastClaimTime.Value;
        TimeSpan vipInterval = new TimeSpan(this.vipIntervalHours, 0, 0);
        DateTime nextClaimTime = claimTime.Add(vipInterval);
        DateTime now = DateTime.UtcNow.Add(new TimeSpan(this.elapsedHours, this.elapsedMinutes, this.elapsedSeconds));
        TimeSpan timeUntilNextClaim = nextClaimTime.Subtract(now);
        if (timeUntilNextClaim.TotalSeconds <= 0.0)
        {
            vipButtonImage.sprite = vipEnabled;
            vipButtonText.text = "+" + vipMinuteReward + " " + LocalizationService.Instance.GetTextByKey("time_minutes_long");
        }
        else
        {
            vipButtonImage.sprite = vipDisabled;
            // Only the Hours, Minutes and Seconds parts of the TimeSpan are formatted.
            vipButtonText.text = "+" + this.vipMinuteReward + " " + LocalizationService.Instance.GetTextByKey("time_minutes_long") + " / " + ExtensionMethods.FormatTime(timeUntilNextClaim.Hours, timeUntilNextClaim.Minutes, timeUntilNextClaim.Seconds);
        }
    }

    public void OnTicketAmountChanged(float amount)
    {
        if (canPlaySound)
        {
            StartCoroutine(SoundEffectDelay());
        }
        // Rounds the float slider value to whole minutes, so 29.6 becomes 30.
        minutesToAdd = Mathf.RoundToInt(amount);
        timeToAdd.text = "+" + minutesToAdd.FormatToString() + " " + LocalizationService.Instance.GetTextByKey("time_minutes_long");

        costInGems = CalculateGemCost(minutesToAdd);
        gemCost.text = costInGems.FormatToString();
        UpdateGemCostColor();
    }

    private IEnumerator SoundEffectDelay()
    {
        AudioController.instance.PlaySliderTick();
        canPlaySound = false;
        yield return new WaitForSecondsRealtime(0.1f);
        canPlaySound = true;
    }

    /// <summary>
    /// Evaluates the quadratic a·x² + b·x + c and rounds the result. For example, x=10 gives 98.09,
    /// priced at 98. x=60 gives 612.51 − 141.65 − 0.06 = 470.80, priced at 471. x=0 rounds to 0.
    /// </summary>
    private int CalculateGemCost(int x)
    {
        float a = -0.039346404f;
        float b = 10.208497f;
        float c = -0.058823529f;
        // 2nd order trendline
        return Mathf.RoundToInt(a * x * x + b * x + c);
    }

    /// <summary>
    /// Also clears the stored end time once it has passed. Because of that, OnPurchaseSuccessful
    /// then starts a new period from the current time instead of from a past end time.
    /// </summary>
    private string GetRemainingTime()
    {
        DateTime? doubleTicketsEndTime = GamePreferences.Instance.UserDoubleTicketsTime;
        if (!doubleTicketsEndTime.HasValue)
        {
            return ExtensionMethods.FormatTime(0, 0, 0);
        }
        DateTime endTime = doubleTicketsEndTime.Value;
        DateTime now = DateTime.UtcNow.Add(new TimeSpan(elapsedHours, elapsedMinutes, elapsedSeconds));
        TimeSpan remaining = endTime.Subtract(now);
        if (remaining.TotalSeconds <= 0.0)
        {
            GamePreferences.Instance.UserDoubleTicketsTime = null;
            return ExtensionMethods.FormatTime(0, 0, 0);
        }
        return ExtensionMethods.FormatTime(remaining.Hours, remaining.Minutes, remaining.Seconds);
    }

    /// <summary>
    /// Compares against DateTime.UtcNow only, without the elapsed-time offset fields, and does not
    /// clear an expired value.
    /// </summary>
    public static bool IsTicketDoublerActivated()
    {
        DateTime? doubleTicketsEndTime = GamePreferences.Instance.UserDoubleTicketsTime;
        if (doubleTicketsEndTime == null)
        {
            return false;
        }
        TimeSpan remaining = doubleTicketsEndTime.Value.Subtract(DateTime.UtcNow);
        return remaining.TotalSeconds > 0;
    }

    private void UpdateGemCostColor()
    {
        // Returns early when no CoinCounter exists, leaving the current colour unchanged.
        if (CoinCounter.instance == null)
            return;

        if (CoinCounter.instance.CanPurchaseWithGems(costInGems))
            gemCost.color = Color.white;
        else
            gemCost.color = VariableReferences.redTextColor;
    }

    public void OnPurchaseDoubleTicketTimeWithGems()
    {
        AudioController.instance.PlayButtonClick();
        string purchasedBy = "purchase_double_tickets";
        if (CoinCounter.instance.CanPurchaseWithGems(costInGems))
        {
            CoinCounter.instance.GemPurchase(costInGems,purchasedBy);
            OnPurchaseSuccessful(true, false, false, minutesToAdd, 0);
            UpdateGemCostColor();
        }
        else
        {
            // Opens the missing-gems dialogue with this object as the listener, so OnGemsPurchased
            // can recolour the price afterwards.
            missingGems.Show(this, costInGems, purchasedBy);
        }
    }

    /// <summary>
    /// Extends the existing end time, or the current UTC time if none is stored, by mins and secs.
    /// This way time stacks: an end time of 10:00 plus 30 minutes becomes 10:30. The result is then
    /// saved to the cloud.
    /// </summary>
    private void OnPurchaseSuccessful(bool purchasedForGems, bool watchedAd, bool vipPressed, int mins, int secs)
    {
        DateTime? doubleTicketsEndTime = GamePreferences.Instance.UserDoubleTicketsTime;
        if (!doubleTicketsEndTime.HasValue)
        {
            doubleTicketsEndTime = DateTime.UtcNow;
        }
        DateTime endTime = doubleTicketsEndTime.Value;
        GamePreferences.Instance.UserDoubleTicketsTime = endTime.Add(new TimeSpan(0, mins, secs));

        AnalyticsTracker.DoubleTicketsTimeAdded(mins, purchasedForGems, watchedAd, vipPressed);
        AudioController.instance.PurchaseTime();
        GamePreferences.Instance.SaveDataToCloud();
    }

    public void OnGemsPurchased()
    {
        UpdateGemCostColor();
    }

    public void OnMissingGemsShowingShop() { }

    public void OnVipButtonPressed()
    {
        AudioController.instance.PlayButtonClick();

        if (GamePreferences.Instance.UserVip)
        {
            DateTime? lastClaimTime = GamePreferences.Instance.UserVipDoubleTicketsTime;
            if (!lastClaimTime.HasValue)
            {
                OnPurchaseSuccessful(false, false, true, vipMinuteReward, 0);
                // The claim time is stored after the reward is granted. The cooldown for the next
                // claim is measured from this moment.
                GamePreferences.Instance.UserVipDoubleTicketsTime = DateTime.UtcNow;
                return;
            }

            DateTime claimTime = lastClaimTime.Value;
            TimeSpan vipInterval = new TimeSpan(this.vipIntervalHours, 0, 0);
            DateTime nextClaimTime = claimTime.Add(vipInterval);
            DateTime now = DateTime.UtcNow.Add(new TimeSpan(this.elapsedHours, this.elapsedMinutes, this.elapsedSeconds));
            TimeSpan timeUntilNextClaim = nextClaimTime.Subtract(now);
            if (timeUntilNextClaim.TotalSeconds <= 0.0)
            {
                OnPurchaseSuccessful(false, false, true, vipMinuteReward, 0);
                GamePreferences.Instance.UserVipDoubleTicketsTime = DateTime.UtcNow;
            }
        }
        else
        {
            vipDialog.Show("double_tickets");
        }
    }

    public void OnVideoAdButtonPressed()
    {
        AudioController.instance.PlayButtonClick();
        if (AdManager.Instance.IsRewardedVideoLoaded(EAdsPlacement.DoubleTicketsTime))
        {
            AnalyticsTracker.RewardedvideoDoubleticketsTimeOpened(_totalMinutesVideoReward, videoAdMinuteReward);
            AdManager.Instance.ShowRewardedVideoAd(EAdsPlacement.DoubleTicketsTime, (watched) =>
            {
                if (watched)
                {
                    // Grants 30 extra seconds when a VIP claim has ever been recorded, and 0 extra
                    // seconds otherwise.
                    OnPurchaseSuccessful(false, true, false, videoAdMinuteReward, GamePreferences.Instance.UserVipDoubleTicketsTime == null ? 0 : 30);
                    _totalMinutesVideoReward += videoAdMinuteReward;
                    AnalyticsTracker.RewardedvideoDoubleticketsTimeWatched(_totalMinutesVideoReward, videoAdMinuteReward);
                }
                else
                {
                    AnalyticsTracker.RewardedvideoDoubleticketsTimeCanceled(_totalMinutesVideoReward, videoAdMinuteReward);
                }
            });
        }
        else
        {
            videoAdHint.Show();
        }
    }
}
