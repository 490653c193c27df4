using UnityEngine;

/// <summary>
/// The HUD spot coins fly to; keeps the run's coin totals. A coin worth at least a coin bag counts
/// as a coin bag, and its distance is kept so later tracks of the level leave out the bags before it.
/// </summary>
public class CoinCollector : MonoBehaviour
{
    public static int collectedCoins;
    public static int trickCoins;
    public static int collectedCoinBagsCount;

    [SerializeField]
    private int _coinBagValue = 100;

    private void Awake()
    {
        collectedCoins = 0;
        trickCoins = 0;
        collectedCoinBagsCount = 0;
    }

    public void OnCoinReachedTarget(int coinValue)
    {
        collectedCoins += coinValue;
        if (coinValue >= _coinBagValue)
        {
            collectedCoinBagsCount++;
            GamePreferences.Instance.SetCoinBagCollected(GameStateManager.Instance.SelectedLevel, DistanceTracker.DistanceReached);
        }
    }

    public void OnTrickPerformed(int coins)
    {
        trickCoins += coins;
    }
}
