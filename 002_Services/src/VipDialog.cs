/*
 * Shows the VIP subscription offer and logs where it was opened. It buys the offer through
 * AppStore with the store key of EIAPItem.VipSubscription. A paid result makes the user VIP,
 * reports the purchase and closes the dialogue; an unpaid result leaves it open.
 */
using Analytics.Tracker;
using Billing;

/// <summary>
/// The VIP offer, bought in the store.
/// </summary>
public class VipDialog : Dialogue
{
    public void Show(string location)
    {
        Show();
        AnalyticsTracker.ShopVipofferShown(location);
    }

    public void OnPurchasePressed()
    {
        AudioController.instance.PlayButtonClick();
        AnalyticsTracker.ShopVipofferPurchasepressed();
        AppStore.Purchase(EIAPItem.VipSubscription.GetKey(), OnPurchaseFinished);
    }

    private void OnPurchaseFinished(bool paid)
    {
        if (paid)
        {
            GamePreferences.Instance.UserVip = true;
            AnalyticsTracker.ShopVipofferPurchased();
            AnalyticsTracker.RegisterPurchase(new[] { EIAPItem.VipSubscription });
            Hide();
        }
    }

    protected override void OnDialogueShown() { }

    protected override void OnDialogueHidden() { }
}
