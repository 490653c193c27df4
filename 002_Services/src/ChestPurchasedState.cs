/*
 * Slot view for a purchased chest that is not yet unlocking, drawn with the greyscale icon. Its
 * button reopens the chest dialogue in unlock mode for this chest and slot.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ChestPurchasedState : MonoBehaviour
{
	public TextMeshProUGUI timeText;
	public TextMeshProUGUI unlockCost;
	public Image icon;
	public Animator animator;
	private Chest chest;
	private PurchasedChest callback;

	public void OnChestPurchased(PurchasedChest callback, Chest chest)
	{
		this.callback = callback;
		base.transform.parent.gameObject.SetActive(true);
		this.animator.Play("Show");
		this.Initialize(chest);
	}
	
	public void Initialize(Chest chest)
	{
		this.chest = chest;
		this.icon.sprite = chest.chestClosedBW;
		this.timeText.text = chest.timeText.text;
	}
	
	public void SetCostColor()
	{
	}
	
	public void OnButtonPressed()
	{
		this.callback.manager.chestDialogue.ShowUnlockChest(this.chest, this.callback);
	}
}
