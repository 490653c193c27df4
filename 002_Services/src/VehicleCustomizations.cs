using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene singleton listing every vehicle's paint jobs and wheels (each list sits on the vehicle object
/// that carries its VehicleUpgradeManager).
/// </summary>
public class VehicleCustomizations : MonoBehaviour
{
    public static VehicleCustomizations instance;

    public List<VehiclePaintJobs> vehiclePaintJobs;
    public List<VehicleWheels> vehicleWheels;

    private void Awake()
    {
        instance = this;
    }
}
