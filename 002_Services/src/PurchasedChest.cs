using System;
using UnityEngine;

/// <summary>
/// One purchased chest slot. It shows one of its three state views at a time and saves every change
/// of state under its slot index.
/// </summary>
public class PurchasedChest : MonoBehaviour
{
    [HideInInspector]
    public PurchasedChestManager manager;
    public ChestPurchasedState purchasedState;
    public ChestUnlockedState unlockedState;
    [SerializeField] private ChestOpenedState openedState;

    private Chest _chest;
    private Chest.ChestMeta _meta;

    public Chest.Type Type
    {
        get { return _chest.type; }
    }

    private int Index
    {
        get { return Array.IndexOf(manager.Slots, this) + 1; }
    }

    public void OnChestPurchased(PurchasedChestManager manager, Chest chest)
    {
        this.manager = manager;
        _chest = chest;
        _meta = new Chest.ChestMeta { type = chest.type, timeStamp = DateTime.UtcNow };
        HideViews();
        purchasedState.OnChestPurchased(this, chest);
        Save(Chest.ChestMeta.State.PURCHASED);
    }

    /// <summary>
    /// The countdown runs from the given stamp, so a restored chest keeps its original start.
    /// </summary>
    public void OnChestUnlocked(DateTime timeStamp)
    {
        _meta.timeStamp = timeStamp;
        HideViews();
        unlockedState.Initialize(this, _chest, timeStamp);
        Save(Chest.ChestMeta.State.UNLOCKING);
    }

    public void OnChestOpenedNow()
    {
        HideViews();
        openedState.Initialize(this, _chest);
        Save(Chest.ChestMeta.State.OPENED);
    }

    /// <summary>
    /// The reveal screen empties the slot when it closes.
    /// </summary>
    public void OnOpenedChestPressed()
    {
        manager.chestRevealScreen.ShowScreen(_chest, Index);
    }

    /// <summary>
    /// Each state view shows itself when initialized; the other two are hidden first.
    /// </summary>
    private void HideViews()
    {
        purchasedState.transform.parent.gameObject.SetActive(false);
        unlockedState.gameObject.SetActive(false);
        openedState.transform.parent.gameObject.SetActive(false);
    }

    private void Save(Chest.ChestMeta.State state)
    {
        _meta.state = state;
        GamePreferences.Instance.SetChestSlot(Index, _meta);
    }
}
