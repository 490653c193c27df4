using UnityEngine;

/// <summary>
/// The garage's wheel page: lists the wheels of the vehicle on the spot and saves the chosen one for
/// that vehicle.
/// </summary>
public class WheelManager : MonoBehaviour
{
    public VehicleSpot vehicleSpot;
    public Wheel wheelPrefab;
    public Transform wheelList;
    /// <summary>
    /// Item backgrounds by ItemRarity value.
    /// </summary>
    public Sprite[] rarityBacks;

    private Wheel selectedWheel;

    /// <summary>
    /// Lists the wheels anew each time the page opens, as the vehicle on the spot may have changed.
    /// </summary>
    private void OnEnable()
    {
        for (int i = wheelList.childCount - 1; i >= 0; i--)
        {
            Destroy(wheelList.GetChild(i).gameObject);
        }
        foreach (VehicleWheelSetting wheelSetting in vehicleSpot.vehicle.GetComponent<VehicleWheels>().wheels)
        {
            Instantiate(wheelPrefab, wheelList).Initialize(this, wheelSetting, rarityBacks[(int)wheelSetting._Rarity]);
        }
    }

    public void OnWheelSelected(Wheel wheel)
    {
        if (selectedWheel)
        {
            selectedWheel.OnDeselected();
        }
        selectedWheel = wheel;
        // Only a change is saved: the listing reports the saved wheel too, and opening the page must
        // not write the state.
        EVehicleType vehicleType = vehicleSpot.vehicle.GetComponent<VehicleUpgradeManager>().VehicleType;
        if (GamePreferences.Instance.GetSelectedVehicleWheel(vehicleType) != wheel.wheelSetting._WheelType)
        {
            GamePreferences.Instance.SetSelectedVehicleWheel(vehicleType, wheel.wheelSetting._WheelType);
        }
    }
}
