/*
 * Slot view for an opened chest. Initialize makes the parent fully visible at normal scale before
 * showing it. The button hands control back to the PurchasedChest and plays the Hide animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChestOpenedState : MonoBehaviour
{
	public Image icon;
	public Image glow;
	public Animator animator;
	private Chest chest;
	private PurchasedChest callback;

	public void Initialize(PurchasedChest callback, Chest chest)
	{
		(base.transform.parent as RectTransform).localScale = Vector3.one;
		base.transform.parent.GetComponent<CanvasGroup>().alpha = 1f;
		this.callback = callback;
		base.transform.parent.gameObject.SetActive(true);
		this.chest = chest;
		this.icon.sprite = ((chest != null) ? chest.chestClosed : null);
		base.GetComponent<Image>().sprite = chest.GetComponent<Image>().sprite;
	}
	
	public void OnButtonPressed()
	{
		this.callback.OnOpenedChestPressed();
		this.animator.Play("Hide");
	}
}
