using TMPro;
using UnityEngine;

/// <summary>
/// Base of the upgrade cards: shows the level and the price of the next one, red when the coins do
/// not cover it.
/// </summary>
public class UpgradeCard : MonoBehaviour
{
    public TextMeshProUGUI levelText;
    public TextMeshProUGUI costText;

    protected UpgradeManager upgradeManager;

    protected void Initiailize(UpgradeManager upgradeManager, int upgradeLevel, int upgradeCost)
    {
        this.upgradeManager = upgradeManager;
        levelText.text = upgradeLevel.ToString();
        costText.text = upgradeCost.FormatToString();
        costText.color = CoinCounter.instance.CanPurchaseWithCoins(upgradeCost) ? Color.white : VariableReferences.redTextColor;
    }
}
