/*
 * Decides which rarity rows of a chest's customization panel to show and with what chance text. A
 * rarity row appears only when the chest offers that rarity and at least one matching item is
 * still locked. The locked items are counted across costume parts, paint jobs and wheels. The
 * whole panel is hidden when no row ends up visible.
 */
using TMPro;
using UnityEngine;

public class ChestDialogueCustomizations : MonoBehaviour
{
	public GameObject commonParts;
	public GameObject rareParts;
	public GameObject legendaryParts;
	public TextMeshProUGUI commonChance;
	public TextMeshProUGUI rareChance;
	public TextMeshProUGUI legendaryChance;

	public void Initialize(Chest.CustomizationReward[] customizationRewards)
	{
		// An empty reward array hides the panel. The final visibility is set again after the loop.
		if (customizationRewards.Length == 0)
		{
			base.gameObject.SetActive(false);
		}
		else
		{
			base.gameObject.SetActive(true);
		}
		// Every row starts hidden, so rows left over from a previously shown chest do not carry
		// over.
		this.commonParts.SetActive(false);
		this.rareParts.SetActive(false);
		this.legendaryParts.SetActive(false);
		// If two rewards share a rarity, the later one's chance text wins. Rarities other than the
		// three handled are ignored.
		foreach (Chest.CustomizationReward customizationReward in customizationRewards)
		{
			if (customizationReward.rarity == ItemRarity.COMMON && this.IsCustomizationPartAvailable(customizationReward.rarity))
			{
				this.commonParts.SetActive(true);
				this.commonChance.text = customizationReward.displayChance + "%";
			}
			else if (customizationReward.rarity == ItemRarity.RARE && this.IsCustomizationPartAvailable(customizationReward.rarity))
			{
				this.rareParts.SetActive(true);
				this.rareChance.text = customizationReward.displayChance + "%";
			}
			else if (customizationReward.rarity == ItemRarity.LEGENDARY && this.IsCustomizationPartAvailable(customizationReward.rarity))
			{
				this.legendaryParts.SetActive(true);
				this.legendaryChance.text = customizationReward.displayChance + "%";
			}
		}
		// For example, a chest offering only RARE rewards when every rare item is already unlocked
		// leaves all rows off, so the panel is hidden.
		if (this.legendaryParts.activeSelf || this.rareParts.activeSelf || this.commonParts.activeSelf)
		{
			base.gameObject.SetActive(true);
		}
		else
		{
			base.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Returns true when any item of the given rarity is still locked. Example: 2 locked rare hats,
	/// 0 matching paint jobs and 1 matching wheel give a total of 3, so the result is true.
	/// </summary>
	private bool IsCustomizationPartAvailable(ItemRarity rarity)
	{
		int categoryCount = 0;
		int totalCount = 0;
		foreach (PlayerCostumeSetting playerCostumeSetting in PlayerCustomizations.Instance.costumes)
		{
			if (playerCostumeSetting._CostumeRarity == rarity && !GamePreferences.Instance.IsCostumePartUnlocked(playerCostumeSetting, ECostumePart.Hat) && playerCostumeSetting._Hat != null)
			{
				categoryCount++;
			}
			if (playerCostumeSetting._CostumeRarity == rarity && !GamePreferences.Instance.IsCostumePartUnlocked(playerCostumeSetting, ECostumePart.Head) && playerCostumeSetting._Head != null)
			{
				categoryCount++;
			}
			// A costume's top counts only when all four of its pieces are assigned. The bottom
			// check below follows the same rule.
			if (playerCostumeSetting._CostumeRarity == rarity && !GamePreferences.Instance.IsCostumePartUnlocked(playerCostumeSetting, ECostumePart.Top) && playerCostumeSetting._Torso != null && playerCostumeSetting._Shoulder != null && playerCostumeSetting._ForearmFront != null && playerCostumeSetting._ForearmBack != null)
			{
				categoryCount++;
			}
			if (playerCostumeSetting._CostumeRarity == rarity && !GamePreferences.Instance.IsCostumePartUnlocked(playerCostumeSetting, ECostumePart.Bottom) && playerCostumeSetting._Bottom != null && playerCostumeSetting._Thigh != null && playerCostumeSetting._Shin != null && playerCostumeSetting._Foot != null)
			{
				categoryCount++;
			}
			if (playerCostumeSetting._CostumeRarity == rarity && !GamePreferences.Instance.IsCostumePartUnlocked(playerCostumeSetting, ECostumePart.Prop) && playerCostumeSetting._Prop != null)
			{
				categoryCount++;
			}
		}
		print(string.Concat(new object[]
		{
			categoryCount,
			" ",
			rarity.ToString(),
			" costume pieces are available to be unlocked"
		}));
		// categoryCount is reset between categories. totalCount holds the running total.
		totalCount += categoryCount;
		categoryCount = 0;
		foreach (VehiclePaintJobs vehiclePaintJobs in VehicleCustomizations.instance.vehiclePaintJobs)
		{
			foreach (VehiclePaintJobSetting vehiclePaintJobSetting in vehiclePaintJobs.paintJobs)
			{
				if (vehiclePaintJobSetting._Rarity == rarity && !GamePreferences.Instance.IsVehiclePaintJobUnlocked(vehiclePaintJobSetting._PaintType))
				{
					categoryCount++;
				}
			}
		}
		print(string.Concat(new object[]
		{
			categoryCount,
			" ",
			rarity.ToString(),
			" wheel parts are available to be unlocked"
		}));
		totalCount += categoryCount;
		categoryCount = 0;
		foreach (VehicleWheels vehicleWheels in VehicleCustomizations.instance.vehicleWheels)
		{
			foreach (VehicleWheelSetting vehicleWheelSetting in vehicleWheels.wheels)
			{
				if (vehicleWheelSetting._Rarity == rarity && !GamePreferences.Instance.IsVehicleWheelUnlocked(vehicleWheelSetting._WheelType))
				{
					categoryCount++;
				}
			}
		}
		print(string.Concat(new object[]
		{
			categoryCount,
			" ",
			rarity.ToString(),
			" paint jobs are available to be unlocked"
		}));
		totalCount += categoryCount;
		print(string.Concat(new object[]
		{
			totalCount,
			" ",
			rarity.ToString(),
			" in total are available to be unlocked"
		}));
		return totalCount > 0;
	}
}
