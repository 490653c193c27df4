/*
 * Shows a purchased chest while it unlocks and counts down to its opening. Initialize copies the
 * chest's sprites, cost and time text and stores the purchase timestamp. Enabling the object
 * starts a coroutine that refreshes the remaining time once a second. Each tick derives progress
 * from the timestamp plus the duration for the chest type, fills the icon, and shrinks the
 * instant-open gem cost as progress grows. When time runs out it notifies the callback once and
 * stops counting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System;

public class ChestUnlockedState : MonoBehaviour
{
    public TextMeshProUGUI timeText;
    public TextMeshProUGUI openNowCostText;
    public Image iconBW;
    public Image icon;
    private Chest chest;
    private PurchasedChest callback;
    private DateTime purchaseTimeStamp;
    private bool countDownEnded;

    public float progress = 0;

    public int elapsedHours;
    public int elapsedMinutes;
    public int elapsedSeconds;

    private Coroutine _countDownTimerCoroutine;

    public void Initialize(PurchasedChest callback, Chest chest, DateTime timeStamp)
    {
        this.callback = callback;
        // Activating here runs OnEnable and starts the countdown before chest and the timestamp
        // are assigned below.
        gameObject.SetActive(true);
        this.chest = chest;
        this.countDownEnded = false;
        this.icon.sprite = chest.chestClosed;
        this.iconBW.sprite = chest.chestClosedBW;
        this.GetComponent<Image>().sprite = chest.GetComponent<Image>().sprite;
        SetCostColor();
        this.timeText.text = chest.timeText.text;
        this.purchaseTimeStamp = timeStamp;
        print("Purchase stamp: " + purchaseTimeStamp);
    }

    private void OnEnable()
    {
        _countDownTimerCoroutine = StartCoroutine(CountDown());
    }

    private void OnDisable()
    {
        if (_countDownTimerCoroutine != null)
        {
            StopCoroutine(_countDownTimerCoroutine);
            _countDownTimerCoroutine = null;
        }
    }

    public void SetCostColor()
    {
        openNowCostText.text = ExtensionMethods.FormatToString(chest.instantOpenCost);
        if (CoinCounter.instance.CanPurchaseWithGems(chest.instantOpenCost))
            openNowCostText.color = Color.white;
        else
            openNowCostText.color = VariableReferences.redTextColor;
    }

    public void OnButtonPressed()
    {
        callback.manager.chestDialogue.ShowOpenNow(chest, callback);
    }

    private IEnumerator CountDown()
    {
        // The first yield lets Initialize finish assigning chest and the timestamp before the
        // first tick reads them.
        yield return new WaitForFixedUpdate();
        while (true)
        {
            this.timeText.text = GetRemainingTime();
            yield return new WaitForSeconds(1);
        }
    }

    private string GetRemainingTime()
    {
        if (!countDownEnded && chest != null)
        {
            DateTime baseTime = purchaseTimeStamp;
            Chest.ChestDuration chestDuration = Chest.ChestMeta.GetDuration(chest.type);
            TimeSpan totalDuration = new TimeSpan(chestDuration.Hours, chestDuration.Minutes, 0);
            DateTime endTime = baseTime.Add(totalDuration);
            // The elapsed fields push the current time forward, so elapsedHours = 1 makes the
            // chest appear one hour further along.
            DateTime currentTime = DateTime.UtcNow.Add(new TimeSpan(elapsedHours, elapsedMinutes, elapsedSeconds));

            var timeRemaining = endTime.Subtract(currentTime);

            // A 4-hour chest with 1 hour left gives 1 − 3600/14400 = 0.75.
            this.progress = Mathf.Clamp01(1.0f - (float)timeRemaining.TotalSeconds / (float)totalDuration.TotalSeconds);
            this.icon.fillAmount = progress;

            // With openNowCostGems = 10 and progress 0.75, the cost is ceil(2.5) = 3 gems.
            chest.instantOpenCost = Mathf.CeilToInt(Mathf.Clamp01(1 - progress) * chest.openNowCostGems);
            this.SetCostColor();

            if (timeRemaining.TotalSeconds <= 0)
            {
                // Setting this flag means the callbacks fire once, and every later tick writes an
                // empty string to timeText.
                countDownEnded = true;
                callback.OnChestOpenedNow();
                callback.manager.UpdateChestsGemPurchased();
                return ExtensionMethods.FormatTime(0, 0, 0);
            }
            return ExtensionMethods.FormatTime(timeRemaining.Hours, timeRemaining.Minutes, timeRemaining.Seconds);
        }
        return string.Empty;
    }
}
