using UnityEngine;

/// <summary>
/// One paint job a vehicle can wear: its rarity and type (the key of its unlock and of the saved choice).
/// </summary>
[CreateAssetMenu(fileName = "VehiclePaintJob", menuName = "ScriptableObjects/Vehicle Paint Job")]
public class VehiclePaintJobSetting : ScriptableObject
{
    [SerializeField] private ItemRarity _rarity;
    [SerializeField] private EPaintJobType _paintType;

    public ItemRarity _Rarity => _rarity;
    public EPaintJobType _PaintType => _paintType;
}
