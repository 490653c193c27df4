/*
 * A card that forwards setup to UpgradeCard's Initiailize and, when pressed, plays a click and
 * opens the rollcage dialogue.
 */
using UnityEngine;

public class RollcageUpgradeCard : UpgradeCard
{
    public void Initialize(UpgradeManager upgradeManager, int upgradeLevel, int upgradeCost)
    {
        Initiailize(upgradeManager, upgradeLevel, upgradeCost);
    }

    public void OnButtonPressed()
    {
        AudioController.instance.PlayButtonClick();
        upgradeManager.upgradeDialogue.ShowRollcageDialogue();
    }
}
