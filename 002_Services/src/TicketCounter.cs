using UnityEngine;

/// <summary>
/// The player's tickets, spent on chests.
/// </summary>
public class TicketCounter : MonoBehaviour
{
    public static TicketCounter instance { get; private set; }

    private void Awake()
    {
        instance = this;
    }

    public bool CanPurchase(int cost)
    {
        return GamePreferences.Instance.GetTickets() >= cost;
    }

    /// <summary>
    /// Callers check CanPurchase first.
    /// </summary>
    public void Purchase(int cost)
    {
        GamePreferences.Instance.SetTickets(GamePreferences.Instance.GetTickets() - cost);
    }
}
