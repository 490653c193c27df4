/*
 * Owns the five purchasable chest templates and rebuilds the five purchased slots from saved slot
 * data. Start and RefreshManager do the same work: they link each chest back to this manager, then
 * load each slot. It also forwards chest taps to the dialogue in purchase mode.
 */
using System;
using UnityEngine;

public class ChestManager : MonoBehaviour
{
	public Chest chest1;
	public Chest chest2;
	public Chest chest3;
	public Chest chest4;
	public Chest chest5;
	public ChestDialogue chestDialogue;
	public PurchasedChestManager purchasedManager;

	private void Start()
	{
		this.chest1.manager = this;
		this.chest2.manager = this;
		this.chest3.manager = this;
		this.chest4.manager = this;
		this.chest5.manager = this;
		this.LoadChestSlot(1, this.purchasedManager.chest1);
		this.LoadChestSlot(2, this.purchasedManager.chest2);
		this.LoadChestSlot(3, this.purchasedManager.chest3);
		this.LoadChestSlot(4, this.purchasedManager.chest4);
		this.LoadChestSlot(5, this.purchasedManager.chest5);
	}

	/// <summary>
	/// Same steps as Start. Called again from outside to reload the slots after saved data changes.
	/// </summary>
	public void RefreshManager()
	{
		this.chest1.manager = this;
		this.chest2.manager = this;
		this.chest3.manager = this;
		this.chest4.manager = this;
		this.chest5.manager = this;
		this.LoadChestSlot(1, this.purchasedManager.chest1);
		this.LoadChestSlot(2, this.purchasedManager.chest2);
		this.LoadChestSlot(3, this.purchasedManager.chest3);
		this.LoadChestSlot(4, this.purchasedManager.chest4);
		this.LoadChestSlot(5, this.purchasedManager.chest5);
	}
	
	/// <summary>
	/// Replays the saved state as a series of calls. PURCHASED makes one call, UNLOCKING adds the
	/// unlock at the stored timestamp, and OPENED adds the open. Any other state leaves the slot
	/// untouched.
	/// </summary>
	private void LoadChestSlot(int index, PurchasedChest purchasedChest)
	{
		Chest.ChestMeta chestSlotMeta = GamePreferences.Instance.GetChestSlotMeta(index);
		Chest chestFromMeta = this.GetChestFromMeta(chestSlotMeta);
		if (chestSlotMeta.state == Chest.ChestMeta.State.PURCHASED)
		{
			purchasedChest.OnChestPurchased(purchasedManager, chestFromMeta);
		}
		else if (chestSlotMeta.state == Chest.ChestMeta.State.UNLOCKING)
		{
			purchasedChest.OnChestPurchased(purchasedManager, chestFromMeta);
			purchasedChest.OnChestUnlocked(chestSlotMeta.timeStamp);
		}
		else if (chestSlotMeta.state == Chest.ChestMeta.State.OPENED)
		{
			purchasedChest.OnChestPurchased(purchasedManager, chestFromMeta);
			purchasedChest.OnChestUnlocked(chestSlotMeta.timeStamp);
			purchasedChest.OnChestOpenedNow();
		}
	}
	
	private Chest GetChestFromMeta(Chest.ChestMeta meta)
	{
		switch (meta.type)
		{
		case Chest.Type.chest_wooden:
			return this.chest1;
		case Chest.Type.chest_bronze:
			return this.chest2;
		case Chest.Type.chest_silver:
			return this.chest3;
		case Chest.Type.chest_gold:
			return this.chest4;
		case Chest.Type.chest_diamond:
			return this.chest5;
		// An unknown type is logged and falls back to the wooden chest instead of returning null.
		default:
			Debug.Log("Failed to load chest from meta: can't identify the chest type");
			return this.chest1;
		}
	}

	public void UpdateChests()
	{
		this.chest1.UpdateChest();
		this.chest2.UpdateChest();
		this.chest3.UpdateChest();
		this.chest4.UpdateChest();
		this.chest5.UpdateChest();
	}
	
	public void ShowChestDialogue(Chest chest)
	{
		this.chestDialogue.ShowPurchase(chest);
	}
}
