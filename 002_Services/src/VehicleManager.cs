using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The garage's vehicles; the selected one is the vehicle type saved in GamePreferences.
/// </summary>
public class VehicleManager : MonoBehaviour
{
    public static VehicleManager instance;

    public List<VehicleUpgradeManager> vehicles;

    private void Awake()
    {
        instance = this;
    }

    public VehicleUpgradeManager GetSelectedVehicleUpgradeManager()
    {
        return vehicles.Find(vehicle => vehicle.VehicleType == GamePreferences.Instance.CurrentVehicleType);
    }
}
