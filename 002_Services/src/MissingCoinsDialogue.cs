/*
 * Sells the shortfall through AppStore under one fixed product id. A paid result credits the
 * stored amount under the stored reason, records it for analytics, closes the dialogue and only
 * then tells the listener. The close button hides it and reports the other way out.
 */
using Analytics.Tracker;
using Billing;
using TMPro;

/// <summary>
/// Offers the coins a purchase is short of, bought in the store. The listener hears of the bought
/// coins or of the dialogue being left.
/// </summary>
public class MissingCoinsDialogue : Dialogue
{
    public interface MissingCoinsListener
    {
        void OnCoinsPurchased();
        void OnMissingCoinsHide();
    }

    private const string PRODUCT_ID = "missing_coins";

    public TextMeshProUGUI missingCoinsText;

    private MissingCoinsListener _listener;
    private int _missingCoins;
    private string _reason;

    /// <summary>
    /// Call this before the buttons are used: their callbacks read the listener, amount and reason
    /// kept here from the last call.
    /// </summary>
    public void Show(MissingCoinsListener listener, int missingCoins, string reason)
    {
        _listener = listener;
        _missingCoins = missingCoins;
        _reason = reason;
        missingCoinsText.text = missingCoins.FormatToString();
        Show();
    }

    public void OnPurchasePressed()
    {
        AudioController.instance.PlayButtonClick();
        AppStore.Purchase(PRODUCT_ID, OnPurchaseFinished);
    }

    private void OnPurchaseFinished(bool paid)
    {
        // An unpaid result leaves the dialogue open, so the player can try again or close it.
        if (paid)
        {
            GamePreferences.Instance.AddCoins(_missingCoins, _reason);
            AnalyticsTracker.EconomicsMissingcoinsPurchased(_reason, _missingCoins);
            Hide();
            _listener.OnCoinsPurchased();
        }
    }

    public void OnClosePressed()
    {
        Hide();
        _listener.OnMissingCoinsHide();
    }

    protected override void OnDialogueShown() { }

    protected override void OnDialogueHidden() { }
}
