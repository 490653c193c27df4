using UnityEngine;

/// <summary>
/// One wheel a vehicle can wear: its icon, rarity and type (the key of its unlock and of the saved choice).
/// </summary>
[CreateAssetMenu(fileName = "VehicleWheel", menuName = "ScriptableObjects/Vehicle Wheel")]
public class VehicleWheelSetting : ScriptableObject
{
    [SerializeField] private Sprite _sprite;
    [SerializeField] private ItemRarity _rarity;
    [SerializeField] private EWheelType _wheelType;

    public Sprite _Sprite => _sprite;
    public ItemRarity _Rarity => _rarity;
    public EWheelType _WheelType => _wheelType;
}
