/*
 * Shows a free chest offer that unlocks a set time after the last claim. While the component is
 * enabled, a coroutine refreshes the countdown text and switches between the available and
 * unavailable chest objects. Pressing the available chest builds a free chest from the inspector
 * reward ranges and passes it to the reveal screen. Pressing the unavailable chest opens a dialog.
 * The timing and both press handlers are virtual, so subclasses can change them.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Analytics.Tracker;

using System;

public class DailyChest : MonoBehaviour
{
    private Coroutine _countDownTimerCoroutine;

    public ChestRevealScreen chestRevealScreen;
    public ChestDialogue chestDialog;
    public GameObject unavailableChest;
    public GameObject availableChest;
    public Sprite chestClosedIcon;
    public Sprite chestOpenedIcon;
    public TextMeshProUGUI timerText;
    public int hours;
    public int minutes;
    public int minCoinReward;
    public int maxCoinReward;
    public int minGemReward;
    public int maxGemReward;
    public int minFreeGiftCoins;
    public int maxFreeGiftCoins;
    public bool shouldShowFreeGift;
    public Chest.CustomizationReward[] customizationsRewards;

    [Header("Elapsed Time Testing")]
    public int elapsedHours;
    public int elapsedMinutes;
    public int elapsedSeconds;

    void OnEnable()
    {
        // Because the coroutine starts on enable and stops on disable, only one countdown runs,
        // and it restarts each time the object is re-enabled.
        _countDownTimerCoroutine = StartCoroutine(CountDownTimer());
    }

    void OnDisable()
    {
        if (_countDownTimerCoroutine != null)
        {
            StopCoroutine(_countDownTimerCoroutine);
            _countDownTimerCoroutine = null;
        }
    }

    IEnumerator CountDownTimer()
    {
        // The first refresh waits one fixed update step.
        yield return new WaitForFixedUpdate();
        while (true)
        {
            timerText.text = GetRemainingTime();
            // WaitForSeconds counts scaled time, so the refresh stops while Time.timeScale is 0.
            yield return new WaitForSeconds(0.1f);
        }
    }

    protected virtual string GetRemainingTime()
    {
        // When no claim time is stored, the chest is shown as available at once.
        DateTime? lastClaimTime = GamePreferences.Instance.UserFreeChestTime;
        if(lastClaimTime != null)
        {
            DateTime lastCheckedTime = (DateTime)lastClaimTime;
            // The cooldown is hours plus minutes: with 4 and 30 and a claim at 10:00, the chest
            // opens at 14:30.
            TimeSpan timeUntilNextFreeChest = new TimeSpan(hours, minutes, 0);
            DateTime timeCanGetNextFreeChest = lastCheckedTime.Add(timeUntilNextFreeChest);

            // The elapsed fields are added to the current UTC time, so the chest looks that much
            // closer to ready.
            DateTime now = DateTime.UtcNow.Add(new TimeSpan(elapsedHours, elapsedMinutes, elapsedSeconds));
            TimeSpan timeRemaining = timeCanGetNextFreeChest.Subtract(now);
            
            if(timeRemaining.TotalSeconds  > 0)
            {
                unavailableChest.SetActive(true);
                availableChest.SetActive(false);
                // Only whole components are passed, so 1h 2m 3.9s is shown as 1, 2, 3.
                return timeRemaining.Hours.FormatTime(timeRemaining.Minutes, timeRemaining.Seconds);
            }
        }
        unavailableChest.SetActive(false);
        availableChest.SetActive(true);
        // A remaining time of zero or less counts as available.
        return 0.FormatTime(0, 0);
    }

    public virtual void OnAvailableChestPressed()
    {
        Chest chest = NewChest(Chest.ETypeStatus.free_chest);
        
        chestRevealScreen.ShowScreen(chest, -2);
        
        AnalyticsTracker.ShopFreechestClaimed();
    }

    /// <summary>The chest this offer gives, with its rewards.</summary>
    protected Chest NewChest(Chest.ETypeStatus typeStatus)
    {
        // Only the min and max ranges are copied; no amounts are chosen in this method.
        Chest chest = new Chest();
        chest.TypeStatus = typeStatus;
        chest.minCoinReward = minCoinReward;
        chest.maxCoinReward = maxCoinReward;
        chest.minGemReward = minGemReward;
        chest.maxGemReward = maxGemReward;
        chest.minFreeGiftCoins = minFreeGiftCoins;
        chest.maxFreeGiftCoins = maxFreeGiftCoins;
        chest.customizationsReward = customizationsRewards;
        chest.chestOpened = chestOpenedIcon;
        chest.shouldShowGift = shouldShowFreeGift;
        return chest;
    }

    public virtual void OnUnavailableChestPressed()
    {
        // The offer passes itself to the dialog.
        chestDialog.ShowFromFreeChest(this);
    }
}
