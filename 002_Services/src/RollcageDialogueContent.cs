/*
 * Drives the rollcage upgrade panel for the selected vehicle, reading its level, balance values
 * and price from that vehicle's upgrade manager and treating level 25 as the maximum. Initialize
 * wires the upgrade button and fills the panel. A press either buys the upgrade with coins and
 * notifies the owning UpgradeDialogue, or opens the missing-coins dialogue with this object as
 * listener. That listener's OnCoinsPurchased later refreshes the upgrade cards and the price
 * color.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RollcageDialogueContent : MonoBehaviour, MissingCoinsDialogue.MissingCoinsListener
{
    public GameObject imageNormal;
    public GameObject imageMax;
    public TextMeshProUGUI levelText;
    public TextMeshProUGUI balanceText;
    public TextMeshProUGUI balanceIncreaseText;
    public TextMeshProUGUI costText;
    public GameObject upgradeButton;

    private UpgradeDialogue callback;
    /// <summary>
    /// Price of the next level, cached by UpdateContent and reused when buying and when recoloring
    /// after coins are bought.
    /// </summary>
    private int cost;

    public void Initialize(UpgradeDialogue callback)
    {
        this.callback = callback;

        // Clearing first keeps repeated Initialize calls from stacking handlers, which would run
        // one purchase per handler on a single press.
        upgradeButton.GetComponent<Button>().onClick.RemoveAllListeners();
        upgradeButton.GetComponent<Button>().onClick.AddListener(OnUpgradeButtonPressed);

        UpdateContent();
    }

    public void UpdateContent()
    {
        var awdUpgradeManager = VehicleManager.instance.GetSelectedVehicleUpgradeManager();

        var level = awdUpgradeManager.awdUpgradeLevel;
        cost = awdUpgradeManager.GetUpgradePrice(awdUpgradeManager.awdUpgradeLevel);

        float balance = Mathf.RoundToInt(awdUpgradeManager.awdUpgrades[awdUpgradeManager.awdUpgradeLevel].balance * 1f);
        // The next-level index is held at 25, so at max level the array is never read past it and
        // the increase is 0; e.g. balances 10.4 at level 3 and 12.6 at level 4 show 10 and +2.
        float balanceIncrease = Mathf.RoundToInt((awdUpgradeManager.awdUpgrades[awdUpgradeManager.awdUpgradeLevel == 25 ? 25 : awdUpgradeManager.awdUpgradeLevel + 1].balance - awdUpgradeManager.awdUpgrades[awdUpgradeManager.awdUpgradeLevel].balance) * 1f);

        if (level == 25)
        {
            imageNormal.SetActive(false);
            imageMax.SetActive(true);
            balanceIncreaseText.gameObject.SetActive(false);
            upgradeButton.SetActive(false);
        }
        else
        {
            imageNormal.SetActive(true);
            imageMax.SetActive(false);
            balanceIncreaseText.gameObject.SetActive(true);

            levelText.text = level + " / 25";
            balanceIncreaseText.text = "+" + balanceIncrease;
            costText.text = cost.FormatToString();

            upgradeButton.SetActive(true);
        }

        balanceText.text = balance.ToString();

        // Red marks a price the player can't pay yet; this check also runs at max level.
        if (!CoinCounter.instance.CanPurchaseWithCoins(cost))
        {
            costText.color = VariableReferences.redTextColor;
        }
        else
        {
            costText.color = Color.white;
        }
    }

    public void OnUpgradeButtonPressed()
    {
        VehicleUpgradeManager vehicleUpgradeManager = VehicleManager.instance.GetSelectedVehicleUpgradeManager();
        string analytics = $"upgrade_rollcage_{vehicleUpgradeManager.VehicleType}";
        if (CoinCounter.instance.CoinPurchase(cost, analytics))
        {
            AudioController.instance.PlayButtonClick();
            vehicleUpgradeManager.AwdUpgraded();
            callback.OnUpgradePurchased();
            AudioController.instance.PlayUpgradePurchased();
        }
        else
        {
            // Passes the coin shortfall and the same analytics tag that a successful purchase
            // would have used.
            callback.missingCoins.Show(this, CoinCounter.instance.GetMissingCoins(cost), analytics);
        }
    }

    public void OnCoinsPurchased()
    {
        callback.upgradeManager.UpdateUpgradeCards();
        if (!CoinCounter.instance.CanPurchaseWithCoins(cost))
        {
            costText.color = VariableReferences.redTextColor;
        }
        else
        {
            costText.color = Color.white;
        }
    }

    public void OnMissingCoinsHide() { }
}
