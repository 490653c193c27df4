using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Preview of a level from the level select: a locked level can be bought with coins here, a level
/// still in development is only shown. Listens to the missing-coins dialogue it opens.
/// </summary>
public class LevelUnlockDialog : Dialogue, MissingCoinsDialogue.MissingCoinsListener
{
    public TextMeshProUGUI levelNameText;
    public Image levelImage;
    public TextMeshProUGUI costText;
    public GameObject purchaseContent;
    public GameObject inDevelopmentContent;
    public MissingCoinsDialogue missingCoins;

    private AdventureLevel adventureLevel;
    private ELevel level;
    private int unlockCost;

    public void ShowPreviewDialog(AdventureLevel adventureLevel, ELevel level, int unlockCost)
    {
        this.adventureLevel = adventureLevel;
        this.unlockCost = unlockCost;

        ShowLevel(level, true);

        costText.text = unlockCost.FormatToString();
        UpdateCostColor();
    }

    public void ShowDevelopmentPreview(ELevel level)
    {
        ShowLevel(level, false);
    }

    private void ShowLevel(ELevel level, bool purchasable)
    {
        this.level = level;

        levelNameText.text = level.GetLocalizedName();
        levelImage.sprite = DataController.Instance.LoadLevelBackground(level);
        purchaseContent.SetActive(purchasable);
        inDevelopmentContent.SetActive(!purchasable);

        Show();
    }

    /// <summary>
    /// Purchase button: with enough coins the level entry is told of the unlock, otherwise the
    /// missing-coins dialogue offers the difference.
    /// </summary>
    public void OnPurchaseButtonPressed()
    {
        string analytics = $"unlock_level_{level}";

        if (CoinCounter.instance.CoinPurchase(unlockCost, analytics))
        {
            Hide();
            adventureLevel.OnPurchaseSuccessfull();
        }
        else
        {
            missingCoins.Show(this, CoinCounter.instance.GetMissingCoins(unlockCost), analytics);
        }
    }

    public void OnCoinsPurchased()
    {
        UpdateCostColor();
    }

    public void OnMissingCoinsHide() { }

    private void UpdateCostColor()
    {
        costText.color = CoinCounter.instance.CanPurchaseWithCoins(unlockCost) ? Color.white : VariableReferences.redTextColor;
    }

    protected override void OnDialogueShown()
    {
    }

    protected override void OnDialogueHidden()
    {
    }
}
