/*
 * Full-screen reveal for an opened chest. It plays the show animation, and once that finishes it
 * hands the chest to the reward slot manager. Closing it clears or timestamps the saved source of
 * the chest, chosen by index. Each animation sets isAnimating for its duration, and hiding
 * deactivates the object only after the animation ends.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ChestRevealScreen : MonoBehaviour
{
	public Image chestIcon;
	public RewardSlotManager slotManager;
	protected Animator animator;
	public bool isAnimating;
	public int index;
	private Chest chest;

	private void Awake()
	{
		this.animator = base.GetComponent<Animator>();
	}

	public void Show()
	{
		AudioController.instance.PlayButtonClick();
		base.gameObject.SetActive(true);
		base.StartCoroutine(this.ShowDialogueAnimation());
	}

	public void Hide()
	{
		AudioController.instance.PlayButtonClick();
		AudioController.instance.PlayDialogueClosed();
		base.StartCoroutine(this.HideDialogueAnimation());
	}
	
	private IEnumerator ShowDialogueAnimation()
	{
		this.animator.Play("Show");
		this.isAnimating = true;
		// Waits in real time, so the 0.5 s animation window still passes when the time scale is
		// zero.
		yield return new WaitForFixedUpdate();
		yield return new WaitForSecondsRealtime(0.5f);
		this.isAnimating = false;
		this.OnDialogueShown();
		yield break;
	}
	
	private IEnumerator HideDialogueAnimation()
	{
		this.animator.Play("Hide");
		this.isAnimating = true;
		yield return new WaitForFixedUpdate();
		yield return new WaitForSecondsRealtime(0.5f);
		this.isAnimating = false;
		base.gameObject.SetActive(false);
		this.OnDialogueHidden();
		yield break;
	}
	
	/// <summary>
	/// Rewards are filled in only after the show animation finishes.
	/// </summary>
	private void OnDialogueShown()
	{
		this.slotManager.Initialize(this, this.chest);
	}

	private void OnDialogueHidden()
	{
	}
	
	public void ShowScreen(Chest chest, int index)
	{
		AudioController.instance.PlayChestOpen();
		this.Show();
		this.chest = chest;
		this.index = index;
		this.Initialize();
	}
	
	private void Initialize()
	{
		this.chestIcon.sprite = this.chest.chestOpened;
	}
	
	public void OnButtonPressed()
	{
		this.slotManager.ResetAdToolTips();
		this.ResetChestMeta();
		this.Hide();
	}
	
	/// <summary>
	/// A positive index marks a saved slot, which is emptied. Index -2 records the free-chest time
	/// and schedules its notification, and -3 records the VIP-chest time. Any other value changes
	/// nothing.
	/// </summary>
	private void ResetChestMeta()
	{
		if (index > 0)
		{
			Chest.ChestMeta chestSlotMeta = GamePreferences.Instance.GetChestSlotMeta(this.index);
			chestSlotMeta.state = Chest.ChestMeta.State.EMPTY;
			GamePreferences.Instance.SetChestSlot(this.index, chestSlotMeta);
		}
		if (this.index == -2)
		{
			DateTime now = DateTime.UtcNow;
			GamePreferences.Instance.UserFreeChestTime = now;
			Services.NotificationService.LocalNotificationService.Instance.FreeChestReadyNotification(now);
		}
		if (this.index == -3)
		{
			GamePreferences.Instance.UserVipChestTime = DateTime.UtcNow;
		}
	}
}
