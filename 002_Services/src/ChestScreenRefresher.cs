/*
 * Refreshes every listed chest first, then every chest manager, which reloads all five saved
 * slots.
 */
using UnityEngine;

public class ChestScreenRefresher : MonoBehaviour
{
	public Chest[] Chests;
	public ChestManager[] ChestManagers;

	public void UpdateScreen()
	{
		foreach (Chest chest in this.Chests)
		{
			chest.RefreshChest();
		}
		foreach (ChestManager chestManager in this.ChestManagers)
		{
			chestManager.RefreshManager();
		}
	}
}
