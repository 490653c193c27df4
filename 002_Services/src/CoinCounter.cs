using UnityEngine;

/// <summary>
/// The player's coins and gems: what can be afforded, and the spends, each logged with its reason.
/// </summary>
public class CoinCounter : MonoBehaviour
{
    public static CoinCounter instance { get; private set; }

    private void Awake()
    {
        instance = this;
    }

    public bool CanPurchaseWithCoins(int cost)
    {
        return GamePreferences.Instance.GetCoins() >= cost;
    }

    public bool CanPurchaseWithGems(int cost)
    {
        return GamePreferences.Instance.GetGems() >= cost;
    }

    /// <summary>
    /// Spends the coins if there are enough; returns whether it could pay.
    /// </summary>
    public bool CoinPurchase(int cost, string reason)
    {
        if (!CanPurchaseWithCoins(cost))
        {
            return false;
        }
        GamePreferences.Instance.SetCoins(GamePreferences.Instance.GetCoins() - cost, reason);
        return true;
    }

    /// <summary>
    /// Callers check CanPurchaseWithGems first.
    /// </summary>
    public void GemPurchase(int cost, string reason)
    {
        GamePreferences.Instance.SetGems(GamePreferences.Instance.GetGems() - cost, reason);
    }

    /// <summary>
    /// How many coins short of the cost the player is (0 when it is affordable).
    /// </summary>
    public int GetMissingCoins(int cost)
    {
        return System.Math.Max(0, cost - GamePreferences.Instance.GetCoins());
    }
}
