using UnityEngine;

/// <summary>
/// Tickets earned in a run: one for every metersPerTicket of distance reached, two while the
/// ticket doubler runs.
/// </summary>
public class TicketCollector : MonoBehaviour
{
    public static int collectedTickets;

    [SerializeField]
    private int _metersPerTicket = 100;

    private int _ticketsEarned;

    private void Awake()
    {
        collectedTickets = 0;
    }

    private void Update()
    {
        int earned = DistanceTracker.DistanceReached / _metersPerTicket;
        if (earned > _ticketsEarned)
        {
            collectedTickets += (earned - _ticketsEarned) * (DoubleTickets.IsTicketDoublerActivated() ? 2 : 1);
            _ticketsEarned = earned;
        }
    }
}
