using Analytics.Tracker;
using Billing;
using TMPro;

/// <summary>
/// Offers the gems a purchase is short of, bought in the store, or leads to the shop. The listener
/// hears of the bought gems or of the way to the shop.
/// </summary>
public class MissingGemsDialogue : Dialogue
{
    public interface MissingGemsListener
    {
        void OnGemsPurchased();
        void OnMissingGemsShowingShop();
    }

    private const string PRODUCT_ID = "missing_gems";

    public TextMeshProUGUI missingGemsText;

    private MissingGemsListener _listener;
    private int _missingGems;
    private string _reason;

    /// <summary>
    /// The missing amount is the cost less the gems the player has.
    /// </summary>
    public void Show(MissingGemsListener listener, int gemsCost, string reason)
    {
        _listener = listener;
        _missingGems = gemsCost - GamePreferences.Instance.GetGems();
        _reason = reason;
        missingGemsText.text = _missingGems.FormatToString();
        Show();
    }

    public void OnPurchasePressed()
    {
        AudioController.instance.PlayButtonClick();
        AppStore.Purchase(PRODUCT_ID, OnPurchaseFinished);
    }

    private void OnPurchaseFinished(bool paid)
    {
        if (paid)
        {
            GamePreferences.Instance.SetGems(GamePreferences.Instance.GetGems() + _missingGems, _reason);
            AnalyticsTracker.EconomicsMissinggemsPurchased(_reason, _missingGems);
            Hide();
            _listener.OnGemsPurchased();
        }
    }

    public void OnShowShopPressed()
    {
        Hide();
        _listener.OnMissingGemsShowingShop();
    }

    protected override void OnDialogueShown() { }

    protected override void OnDialogueHidden() { }
}
