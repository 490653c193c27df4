/// <summary>
/// The garage's upgrade dialogue; it shows the content of the upgrade whose card was pressed.
/// </summary>
public class UpgradeDialogue : Dialogue
{
    public RollcageDialogueContent rollcageContent;
    public MissingCoinsDialogue missingCoins;
    public UpgradeManager upgradeManager;

    public void ShowRollcageDialogue()
    {
        rollcageContent.gameObject.SetActive(true);
        rollcageContent.Initialize(this);
        Show();
    }

    /// <summary>
    /// After a purchase the cards and the content show the new level and price.
    /// </summary>
    public void OnUpgradePurchased()
    {
        upgradeManager.UpdateUpgradeCards();
        rollcageContent.UpdateContent();
    }

    protected override void OnDialogueShown()
    {
    }

    protected override void OnDialogueHidden()
    {
        rollcageContent.gameObject.SetActive(false);
    }
}
