using UnityEngine;

/// <summary>
/// A vehicle's type, speed and upgrades; its levels are kept in GamePreferences per vehicle type.
/// </summary>
public class VehicleUpgradeManager : MonoBehaviour
{
    [SerializeField] private EVehicleType _vehicleType;
    [SerializeField] private float _maxVehicleSpeed;
    /// <summary>
    /// An upgrade from level n costs _baseUpgradePrice + n * _upgradePriceStep coins.
    /// </summary>
    [SerializeField] private int _baseUpgradePrice;
    [SerializeField] private int _upgradePriceStep;

    /// <summary>
    /// The roll-cage levels 0 to 25.
    /// </summary>
    public AwdUpgrade[] awdUpgrades;

    public EVehicleType VehicleType => _vehicleType;

    public int awdUpgradeLevel => GamePreferences.Instance.GetUpgradeLevel(_vehicleType, EUpgradeType.Awd);

    public int GetUpgradePrice(int level)
    {
        return _baseUpgradePrice + level * _upgradePriceStep;
    }

    public void AwdUpgraded()
    {
        GamePreferences.Instance.SetUpgradeLevel(_vehicleType, EUpgradeType.Awd, awdUpgradeLevel + 1);
    }

    public float GetMaxVehicleSpeed()
    {
        return _maxVehicleSpeed;
    }
}
