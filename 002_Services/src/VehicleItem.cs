using System;
using UnityEngine;

/// <summary>
/// One owned vehicle: its paint job, wheel and eight upgrade levels. Short field names keep the
/// saved JSON small; they are the keys in storage, so renaming them loses saved data.
/// </summary>
[Serializable]
public class VehicleItem
{
    [SerializeField]
    private EVehicleType t;
    [SerializeField]
    private EPaintJobType p;
    [SerializeField]
    private EWheelType w;
    /// <summary>
    /// Levels by EUpgradeType, from Engine = 1 at index 0 to Fuel = 8 at index 7.
    /// </summary>
    [SerializeField]
    private int[] u = new int[8];

    public VehicleItem(EVehicleType vehicleType)
    {
        this.t = vehicleType;
    }

    public EVehicleType VehicleType => t;

    public EPaintJobType Paint
    {
        get => p;
        set => p = value;
    }

    public EWheelType Wheel
    {
        get => w;
        set => w = value;
    }

    public int EngineLevel { get => u[0]; set => u[0] = value; }
    public int TireLevel { get => u[1]; set => u[1] = value; }
    public int SuspensionLevel { get => u[2]; set => u[2] = value; }
    public int AwdLevel { get => u[3]; set => u[3] = value; }
    public int BalanceLevel { get => u[4]; set => u[4] = value; }
    public int GearboxLevel { get => u[5]; set => u[5] = value; }
    public int TurboLevel { get => u[6]; set => u[6] = value; }
    public int FuelLevel { get => u[7]; set => u[7] = value; }

    public int GetUpgradeLevel(EUpgradeType upgradeType)
    {
        return u[(int) upgradeType - 1];
    }

    public void SetUpgradeLevel(EUpgradeType upgradeType, int level)
    {
        u[(int) upgradeType - 1] = level;
    }
}
