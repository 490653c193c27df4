/*
 * Shows one wheel option in a vehicle customization list and tracks whether it is unlocked and
 * selected. Initialize sets the icon, decides locking from rarity or saved preferences, and
 * selects the option if it matches the saved wheel. Presses select only unlocked, unselected
 * wheels, reporting each new selection to the WheelManager, and OnDeselected clears the state
 * again.
 */
using UnityEngine;
using UnityEngine.UI;

public class Wheel : CustomizationItem
{
	public Image icon;

	[HideInInspector]
	public WheelManager wheelManager;

	[HideInInspector]
	public VehicleWheelSetting wheelSetting;

	private bool isUnlocked;

	private bool isSelected;

	public void Initialize(WheelManager wheelManager, VehicleWheelSetting wheelSetting, Sprite back)
	{
		this.wheelSetting = wheelSetting;
		this.wheelManager = wheelManager;
		base.Initialize(back);
		icon.sprite = wheelSetting._Sprite;
		// Common wheels skip the saved unlock check.
		if (wheelSetting._Rarity == ItemRarity.COMMON)
		{
			isUnlocked = true;
		}
		else
		{
			isUnlocked = GamePreferences.Instance.IsVehicleWheelUnlocked(wheelSetting._WheelType);
		}
		if (isUnlocked)
		{
			SetItemUnlocked();
			icon.color = Color.white;
		}
		else
		{
			SetItemLocked();
			// Locked icons are darkened to a quarter brightness with full alpha.
			icon.color = new Color(0.25f, 0.25f, 0.25f, 1f);
		}
		// Reads the saved wheel for this vehicle's type; default_value means nothing was saved, so the
		// default wheel counts as chosen and exactly one option starts selected.
		EWheelType selectedWheelType = GamePreferences.Instance.GetSelectedVehicleWheel(wheelManager.vehicleSpot.vehicle.GetComponent<VehicleUpgradeManager>().VehicleType);
		if (selectedWheelType == EWheelType.default_value)
		{
			selectedWheelType = VehicleWheels.defaultWheel;
		}
		isSelected = selectedWheelType == wheelSetting._WheelType;
		if (isSelected)
		{
			OnItemSelected();
			// The manager is told here too, so it knows the starting selection.
			wheelManager.OnWheelSelected(this);
		}
		else
		{
			OnItemDeselected();
		}
	}

	public void OnButtonPressed()
	{
		AudioController.instance.PlayButtonClick();
		// A locked or already selected wheel only plays the click, so the manager is never
		// notified twice.
		if (isUnlocked && !isSelected)
		{
			isSelected = true;
			OnItemSelected();
			wheelManager.OnWheelSelected(this);
		}
	}

	/// <summary>
	/// Only resets this item's state and does not call back into the manager.
	/// </summary>
	public void OnDeselected()
	{
		isSelected = false;
		OnItemDeselected();
	}
}
