/*
 * Shows one chest's contents in a popup and offers at most one action, chosen by the entry point.
 * ShowPurchase buys the chest with tickets, ShowUnlockChest starts unlocking a purchased chest,
 * and ShowOpenNow opens it at once for gems. The free and VIP entry points only display
 * information. The Show methods fill shared reward, icon and time text, then switch the three
 * action buttons. The timer coroutines run until Hide stops all coroutines. Every action handler
 * saves to the cloud whether or not the action went through. The missing-gems and missing-coins
 * dialogues call back into this class through their listener methods.
 */
using Analytics.Tracker;
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ChestDialogue : Dialogue, MissingCoinsDialogue.MissingCoinsListener, MissingGemsDialogue.MissingGemsListener
{
	public ChestDialogueCustomizations customizations;
	public Image chestIcon;
	public TextMeshProUGUI chestText;
	public TextMeshProUGUI timeText;
	public TextMeshProUGUI coinsText;
	public TextMeshProUGUI gemsText;
	public TextMeshProUGUI purchaseButtonText;
	public TextMeshProUGUI unlockButtonText;
	public TextMeshProUGUI openNowButtonText;
	public TooltipHint purchaseHint;
	public TooltipHint slotsFullHint;
	public TooltipHint unlockingHint;
	public GameObject purchaseButton;
	public GameObject unlockButton;
	public GameObject openNowButton;
	public GameObject coinRewards;
	public GameObject gemRewards;
	public ChestManager manager;
	public PurchasedChestManager purchasedManager;
	private string purchaseTimeStamp;
	public int elapsedHours;
	public int elapsedMinutes;
	public int elapsedSeconds;
	private Chest chest;
	private PurchasedChest purchasedChest;

	public void Show()
	{
		AudioController.instance.PlayButtonClick();
		base.Show();
	}

	/// <summary>
	/// Clears the three hints and the chest, and stops every coroutine. Without this, the endless
	/// timer loops in UpdateTimeRemaining and CountDown would keep writing timeText after the popup
	/// closes.
	/// </summary>
	public void Hide()
	{
		AudioController.instance.PlayButtonClick();
		base.Hide();
		this.purchaseHint.Reset();
		this.slotsFullHint.Reset();
		this.unlockingHint.Reset();
		this.chest = null;
		base.StopAllCoroutines();
	}

	protected override void OnDialogueShown()
	{
	}

	protected override void OnDialogueHidden()
	{
	}

	/// <summary>
	/// The chest must be assigned before Initialize runs, because Initialize reads this.chest. The
	/// unlock button is the only action shown.
	/// </summary>
	public void ShowUnlockChest(Chest chest, PurchasedChest purchasedChest)
	{
		this.Show();
		this.chest = chest;
		this.purchasedChest = purchasedChest;
		this.Initialize();
		this.SetUnlockCost();
		this.purchaseButton.SetActive(false);
		this.unlockButton.SetActive(true);
		this.openNowButton.SetActive(false);
	}

	public void ShowPurchase(Chest chest)
	{
		this.Show();
		this.chest = chest;
		this.Initialize();
		this.SetTicketCost();
		this.purchaseButton.SetActive(true);
		this.unlockButton.SetActive(false);
		this.openNowButton.SetActive(false);
	}
	/// <summary>
	/// Reads everything straight from the DailyChest instead of calling Initialize, so this.chest
	/// stays unset. The time line copies chest.timerText once a second until Hide.
	/// </summary>
	public void ShowFromFreeChest(DailyChest chest)
	{
		this.Show();
		this.customizations.Initialize(chest.customizationsRewards);
		this.chestText.text = LocalizationService.Instance.GetTextByKey("free_chest");
		this.chestIcon.sprite = chest.chestClosedIcon;
		// A maximum of 0 hides the coin row. Otherwise the row shows the minimum and maximum
		// joined by " - ".
		if (chest.maxCoinReward == 0)
		{
			this.coinRewards.gameObject.SetActive(false);
			this.coinsText.text = "0";
		}
		else
		{
			this.coinRewards.gameObject.SetActive(true);
			this.coinsText.text = chest.minCoinReward.FormatToString() + " - " + chest.maxCoinReward.FormatToString();
		}
		if (chest.maxGemReward == 0)
		{
			this.gemRewards.gameObject.SetActive(false);
			this.gemsText.text = "0";
		}
		else
		{
			this.gemRewards.gameObject.SetActive(true);
			this.gemsText.text = chest.minGemReward.FormatToString() + " - " + chest.maxGemReward.FormatToString();
		}
		this.purchaseButton.SetActive(false);
		this.unlockButton.SetActive(false);
		this.openNowButton.SetActive(false);
		StartCoroutine(UpdateTimeRemaining(chest.timerText));
	}

	public void ShowFromVipChest(VipChest chest)
	{
		this.Show();
		this.customizations.Initialize(chest.customizationsRewards);
		// Starts a coroutine that writes the VIP title again 0.1 s later. Whatever writes
		// chestText in that window, the key set here ends up as the text.
		StartCoroutine(UpdateTheChestName());
		this.chestText.text = LocalizationService.Instance.GetTextByKey("vip_daily_chest");
		this.chestIcon.sprite = chest.chestClosedIcon;
		if (chest.maxCoinReward == 0)
		{
			this.coinRewards.gameObject.SetActive(false);
			this.coinsText.text = "0";
		}
		else
		{
			this.coinRewards.gameObject.SetActive(true);
			this.coinsText.text = chest.minCoinReward.FormatToString() + " - " + chest.maxCoinReward.FormatToString();
		}
		if (chest.maxGemReward == 0)
		{
			this.gemRewards.gameObject.SetActive(false);
			this.gemsText.text = "0";
		}
		else
		{
			this.gemRewards.gameObject.SetActive(true);
			this.gemsText.text = chest.minGemReward.FormatToString() + " - " + chest.maxGemReward.FormatToString();
		}
		this.purchaseButton.SetActive(false);
		this.unlockButton.SetActive(false);
		this.openNowButton.SetActive(false);
		// The VIP popup has no countdown; its time line is always the unavailable text.
		this.timeText.text = LocalizationService.Instance.GetTextByKey("chest_unavailable");
	}
	
	private IEnumerator UpdateTheChestName()
	{
		yield return new WaitForSeconds(0.1f);
		this.chestText.text = LocalizationService.Instance.GetTextByKey("vip_daily_chest");
	}
	/// <summary>
	/// Copies the source label into timeText each second rather than computing a time itself. The
	/// loop never ends on its own, so only Hide stops it.
	/// </summary>
	private IEnumerator UpdateTimeRemaining(TextMeshProUGUI text)
	{
		while (true)
		{
			this.timeText.text = text.text;
			yield return new WaitForSeconds(1f);
		}
	}
	
	/// <summary>
	/// The open-now button is the only action shown. CountDown keeps the remaining time and the
	/// cost colour current while the popup stays open.
	/// </summary>
	public void ShowOpenNow(Chest chest, PurchasedChest purchasedChest)
	{
		this.Show();
		this.chest = chest;
		this.purchasedChest = purchasedChest;
		this.Initialize();
		this.SetOpenNowCostColor();
		this.purchaseButton.SetActive(false);
		this.unlockButton.SetActive(false);
		this.openNowButton.SetActive(true);
		this.purchaseTimeStamp = DateTime.UtcNow.ToString();
		base.StartCoroutine(this.CountDown());
	}

	/// <summary>
	/// Shared by the purchase, unlock and open-now paths. Coin and gem rows are hidden when their
	/// maximum reward is 0, and the time text is copied once from the chest's own label.
	/// </summary>
	private void Initialize()
	{
		this.customizations.Initialize(this.chest.customizationsReward);
		this.chestText.text = LocalizationService.Instance.GetTextByKey(this.chest.type.ToString());
		this.chestIcon.sprite = this.chest.chestClosed;
		if (this.chest.maxCoinReward == 0)
		{
			this.coinRewards.gameObject.SetActive(false);
			this.coinsText.text = "0";
		}
		else
		{
			this.coinRewards.gameObject.SetActive(true);
			this.coinsText.text = this.chest.minCoinReward.FormatToString() + " - " + this.chest.maxCoinReward.FormatToString();
		}
		if (this.chest.maxGemReward == 0)
		{
			this.gemRewards.gameObject.SetActive(false);
			this.gemsText.text = "0";
		}
		else
		{
			this.gemRewards.gameObject.SetActive(true);
			this.gemsText.text = this.chest.minGemReward.FormatToString() + " - " + this.chest.maxGemReward.FormatToString();
		}
		this.timeText.text = this.chest.timeText.text;
	}

	private void SetTicketCost()
	{
		this.purchaseButtonText.text = this.chest.cost.FormatToString();
		// The cost turns red when the player cannot afford it. The button stays shown either way.
		if (TicketCounter.instance.CanPurchase(this.chest.cost))
		{
			this.purchaseButtonText.color = Color.white;
		}
		else
		{
			this.purchaseButtonText.color = VariableReferences.redTextColor;
		}
	}

	private void SetUnlockCost()
	{
	}

	private void SetOpenNowCostColor()
	{
		this.openNowButtonText.text = this.chest.instantOpenCost.FormatToString();
		if (CoinCounter.instance.CanPurchaseWithGems(this.chest.instantOpenCost))
		{
			this.openNowButtonText.color = Color.white;
		}
		else
		{
			this.openNowButtonText.color = VariableReferences.redTextColor;
		}
	}

	/// <summary>
	/// Tickets are checked before slots, so a player lacking both sees only the purchase hint. On
	/// success, tickets are taken first, then the chest list is refreshed and the chest is placed
	/// into a purchased slot.
	/// </summary>
	public void OnPurchaseChest()
	{
		if (TicketCounter.instance.CanPurchase(this.chest.cost))
		{
			if (purchasedManager.IsSlotAvailable())
			{
				TicketCounter.instance.Purchase(this.chest.cost);
				this.manager.UpdateChests();
				this.purchasedManager.OnChestPurchased(this.chest);
				AnalyticsTracker.ChestsTicketchestPurchased(this.chest.type.ToString());
				Hide();
            }
            else
            {
				this.slotsFullHint.Show();
            }
        }
        else
        {
			this.purchaseHint.Show();
        }
        GamePreferences.Instance.SaveDataToCloud();
    }

	public void OnUnlockChest()
	{
		if (this.purchasedChest.manager.CanUnlockNewChest())
		{
			// One timestamp feeds both the unlock and the ready notification, so the two agree.
			DateTime now = DateTime.UtcNow;
			this.purchasedChest.OnChestUnlocked(now);
			Services.NotificationService.LocalNotificationService.Instance.ChestReadyNotification(this.purchasedChest.Type, now);
			this.purchasedChest.manager.UpdateChestsCoinsPurchased();
			AudioController.instance.PlayChestItemCollected();
			Hide();
		}
		else
		{
			this.unlockingHint.Show();
		}
        GamePreferences.Instance.SaveDataToCloud();
    }

	public void OnOpenNowChest()
	{
		// Item label passed to the gem purchase and, when gems run short, to the missing-gems
		// dialogue.
		string purchasingItem = "unlock_ticket_chest_" + this.purchasedChest.Type;
		if (CoinCounter.instance.CanPurchaseWithGems(this.chest.instantOpenCost))
		{
			CoinCounter.instance.GemPurchase(this.chest.instantOpenCost, purchasingItem);
			this.purchasedChest.OnChestOpenedNow();
			AudioController.instance.PlayChestItemCollected();
			this.purchasedChest.manager.UpdateChestsGemPurchased();
			AudioController.instance.PlayButtonClick();
			Hide();
		}
		else
		{
			// This dialogue is passed as the listener, so OnGemsPurchased or
			// OnMissingGemsShowingShop is called back.
			this.purchasedChest.manager.missingGems.Show(this, this.chest.instantOpenCost, purchasingItem);
		}
        GamePreferences.Instance.SaveDataToCloud();
    }

	/// <summary>
	/// Recolours the open-now cost after the player buys gems, so it can turn from red to white.
	/// </summary>
	public void OnGemsPurchased()
	{
		this.SetOpenNowCostColor();
		this.purchasedChest.manager.UpdateChestsGemPurchased();
        GamePreferences.Instance.SaveDataToCloud();
    }

	public void OnMissingGemsShowingShop()
	{
		this.Hide();
	}

	public void OnCoinsPurchased()
	{
		this.SetUnlockCost();
		this.purchasedChest.manager.UpdateChestsCoinsPurchased();
        GamePreferences.Instance.SaveDataToCloud();
    }

	public void OnMissingCoinsHide()
	{
		this.Hide();
	}

	/// <summary>
	/// Re-reads the unlocking time and re-checks affordability every second, so the colour follows
	/// changes to the gem balance.
	/// </summary>
	private IEnumerator CountDown()
	{
		for (;;)
		{
			this.timeText.text = this.purchasedChest.unlockedState.timeText.text;
			this.SetOpenNowCostColor();
			yield return new WaitForSeconds(1f);
		}
	}
}
