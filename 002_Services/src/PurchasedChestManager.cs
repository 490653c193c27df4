using UnityEngine;

/// <summary>
/// Holds the five purchased chest slots. chest1 to chest5 are slots 1 to 5, the indices their
/// state is saved under in GamePreferences.
/// </summary>
public class PurchasedChestManager : MonoBehaviour
{
    public PurchasedChest chest1;
    public PurchasedChest chest2;
    public PurchasedChest chest3;
    public PurchasedChest chest4;
    public PurchasedChest chest5;
    public ChestDialogue chestDialogue;
    public MissingGemsDialogue missingGems;
    public ChestRevealScreen chestRevealScreen;

    public PurchasedChest[] Slots
    {
        get { return new[] { chest1, chest2, chest3, chest4, chest5 }; }
    }

    public bool IsSlotAvailable()
    {
        return GetFirstSlotInState(Chest.ChestMeta.State.EMPTY) > 0;
    }

    /// <summary>
    /// The first empty slot takes the chest; with no empty slot nothing happens.
    /// </summary>
    public void OnChestPurchased(Chest chest)
    {
        int index = GetFirstSlotInState(Chest.ChestMeta.State.EMPTY);
        if (index > 0)
        {
            Slots[index - 1].OnChestPurchased(this, chest);
        }
    }

    /// <summary>
    /// Only one chest unlocks at a time.
    /// </summary>
    public bool CanUnlockNewChest()
    {
        return GetFirstSlotInState(Chest.ChestMeta.State.UNLOCKING) == 0;
    }

    public void UpdateChestsCoinsPurchased()
    {
        for (int index = 1; index <= 5; index++)
        {
            if (GetState(index) == Chest.ChestMeta.State.PURCHASED)
            {
                Slots[index - 1].purchasedState.SetCostColor();
            }
        }
    }

    public void UpdateChestsGemPurchased()
    {
        for (int index = 1; index <= 5; index++)
        {
            if (GetState(index) == Chest.ChestMeta.State.UNLOCKING)
            {
                Slots[index - 1].unlockedState.SetCostColor();
            }
        }
    }

    /// <summary>
    /// The saved state is the slot's state; the reveal screen empties a slot only there.
    /// </summary>
    private Chest.ChestMeta.State GetState(int index)
    {
        return GamePreferences.Instance.GetChestSlotMeta(index).state;
    }

    /// <summary>
    /// Returns the slot index, from 1, or 0 when no slot is in that state.
    /// </summary>
    private int GetFirstSlotInState(Chest.ChestMeta.State state)
    {
        for (int index = 1; index <= 5; index++)
        {
            if (GetState(index) == state)
            {
                return index;
            }
        }
        return 0;
    }
}
