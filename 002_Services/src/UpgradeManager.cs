using UnityEngine;

/// <summary>
/// The garage's upgrades page: its cards show the selected vehicle's levels and prices.
/// </summary>
public class UpgradeManager : MonoBehaviour
{
    public UpgradeDialogue upgradeDialogue;
    public RollcageUpgradeCard rollcageUpgradeCard;

    private void OnEnable()
    {
        UpdateUpgradeCards();
    }

    public void UpdateUpgradeCards()
    {
        VehicleUpgradeManager vehicle = VehicleManager.instance.GetSelectedVehicleUpgradeManager();
        rollcageUpgradeCard.Initialize(this, vehicle.awdUpgradeLevel, vehicle.GetUpgradePrice(vehicle.awdUpgradeLevel));
    }
}
