/*
 * Represents one purchasable chest in the shop, carrying its prices, reward ranges and sprites. On
 * Start or RefreshChest it writes its ticket cost and unlock duration into its labels and colors
 * the cost by whether the ticket counter can afford it. A press hands the chest to its
 * ChestManager, which is assigned from outside. The nested ChestMeta maps each chest type to its
 * unlock duration. GetAnalyticsReason turns the chest's kind and type into an event label.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Only holds information and allows to fill values.
/// </summary>
public class Chest : MonoBehaviour {
    /// <summary>
    /// Defaults to a ticket chest; the TypeStatus property reads and writes this same field.
    /// </summary>
    public ETypeStatus _typeStatus = ETypeStatus.ticket_chest;
    public Type type;
    public TextMeshProUGUI timeText;
    public TextMeshProUGUI costText;

    public int cost;
    public int openNowCostGems;

    public int minCoinReward;
    public int maxCoinReward;

    public int minGemReward;
    public int maxGemReward;
    public int minFreeGiftCoins;
    public int maxFreeGiftCoins;

    public Sprite chestClosed;
    public Sprite chestClosedBW;
    public Sprite chestOpened;

    [HideInInspector]
    public ChestManager manager;

    public int instantOpenCost;
    public bool shouldShowGift;

    [HideInInspector]
    public ItemRarity guaranteedReward;
    public CustomizationReward[] customizationsReward;

    public enum ETypeStatus
    {
        vip_chest,
        free_chest,
        gems_chest,
        tutorial_chest,
        ticket_chest
    }

    public ETypeStatus TypeStatus
    {
        get { return _typeStatus; }
        set { _typeStatus = value; }
    }

    public enum Type {
        chest_wooden,
        chest_bronze,
        chest_silver,
        chest_gold,
        chest_diamond,
    }

    #region Classes

    public class ChestMeta {
        public State state;
        public Type type;

        public DateTime timeStamp;

        /// <summary>
        /// Wooden chests take 20 minutes. The others take whole hours from 2 to 12, so their
        /// Minutes stays at the default 0. A value outside the enum throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static ChestDuration GetDuration(Type type)
        {
            switch (type)
            {
                case Type.chest_wooden:
                    return new ChestDuration() { Hours = 0 , Minutes = 20};
                case Type.chest_bronze:
                    return new ChestDuration() { Hours = 2 };
                case Type.chest_silver:
                    return new ChestDuration() { Hours = 4 };
                case Type.chest_gold:
                    return new ChestDuration() { Hours = 8 };
                case Type.chest_diamond:
                    return new ChestDuration() { Hours = 12 };
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        
        public enum State {
            EMPTY,
            PURCHASED,
            UNLOCKING,
            OPENED
        }
    }

    public class ChestDuration {
        public int Hours { get; set; }
        public int Minutes { get; set; }
    }

    #endregion

    #region Chest Initial Settings
    
    /// <summary>
    /// Start and RefreshChest do the same work: they show the cost, copy openNowCostGems into
    /// instantOpenCost, then refresh the color and duration text.
    /// </summary>
    void Start() {       
        cost = cost;
        costText.text = cost.FormatToString();        
        instantOpenCost = openNowCostGems;

        SetCostColor();
        SetTime();
    }

    public void RefreshChest()
    {
        cost = cost;
        costText.text = cost.FormatToString();
        instantOpenCost = openNowCostGems;

        SetCostColor();
        SetTime();
    }

    private void SetTime()
    {
        var limit = ChestMeta.GetDuration(type);
        var textHours = limit.Hours + " " + LocalizationService.Instance.GetTextByKey("time_hours_short");
        var textMinutes = limit.Minutes + " " + LocalizationService.Instance.GetTextByKey("time_minutes_short");

        // Hours-only and minutes-only durations use the short unit keys with a space, so bronze
        // shows 2 followed by the short hours text. A duration with both parts switches to the
        // shortest keys, with no space before each unit.
        if (limit.Hours == 0)
        {
            timeText.text = textMinutes;
        }
        else if (limit.Minutes == 0)
        {
            timeText.text = textHours;
        }
        else
        {
            textHours = limit.Hours + string.Empty + LocalizationService.Instance.GetTextByKey("time_hours_shortest");
            textMinutes = limit.Minutes + string.Empty + LocalizationService.Instance.GetTextByKey("time_minutes_shortest");
            timeText.text = textHours + " " + textMinutes;
        }
    }

    private void SetCostColor() {
        // The cost is white when the ticket balance covers it, otherwise the shared red text
        // color.
        if (TicketCounter.instance.CanPurchase(cost)) {
            costText.color = Color.white;
        } else {
            costText.color = VariableReferences.redTextColor;
        }
    }

    /// <summary>
    /// Refreshes only the affordability color and leaves the cost and time text as they are.
    /// </summary>
    public void UpdateChest()
    {
        SetCostColor();
    }

    public void OnButtonPressed()
    {
        manager.ShowChestDialogue(this);

    }

    public string GetAnalyticsReason() {
        string resultChestDescription;
        // Gem and ticket chests embed the enum name, so a gold ticket chest yields
        // ticket_chest_gold_chest. The unknown label is reached only by values cast outside the
        // enum.
        switch (TypeStatus) {
            case ETypeStatus.vip_chest:
                resultChestDescription = "daily_vip_chest";
                break;
            case ETypeStatus.free_chest:
                resultChestDescription = "free_chest";
                break;
            case ETypeStatus.gems_chest:
                resultChestDescription = "gems_" + this.type + "_chest";
                break;
            case ETypeStatus.tutorial_chest:
                resultChestDescription = "tutorial_chest";
                break;
            case ETypeStatus.ticket_chest:
                resultChestDescription = "ticket_" + this.type + "_chest";
                break;
            default:
                resultChestDescription = "unknown";
                break;
        }

        return resultChestDescription;
    }

    /// <summary>
    /// Serializable so each rarity's roll chance and its separate displayChance can be edited in
    /// the inspector.
    /// </summary>
    [System.Serializable]
    public class CustomizationReward {
        public ItemRarity rarity;
        public float chance;
        public int displayChance;
    }

    #endregion
}
