/*
 * An asset read by the costume screens: a type and rarity, the sprites each part is drawn with,
 * and two switches for how the bottom and prop are shown. Everything is set in the Inspector and
 * only read through the properties. The selectors decide whether a costume has a part by checking
 * that part's sprites for null, and the top needs all four of torso, shoulder and both forearms.
 */
using UnityEngine;

/// <summary>
/// One costume: its type, its rarity and the sprites of its five parts. A part whose sprites are
/// missing does not exist in this costume.
/// </summary>
[CreateAssetMenu(fileName = "PlayerCostume", menuName = "ScriptableObjects/Player Costume")]
public class PlayerCostumeSetting : ScriptableObject
{
    /// <summary>
    /// Together with the part, this type is the key used by the unlock flags in UserUnlockedState.
    /// </summary>
    [SerializeField] private ECostumeType _costumeType;
    [SerializeField] private ItemRarity _costumeRarity;
    [SerializeField] private Sprite _hat;
    [SerializeField] private Sprite _head;
    [SerializeField] private Sprite _torso;
    [SerializeField] private Sprite _shoulder;
    [SerializeField] private Sprite _forearmFront;
    [SerializeField] private Sprite _forearmBack;
    [SerializeField] private Sprite _bottom;
    [SerializeField] private Sprite _thigh;
    [SerializeField] private Sprite _shin;
    [SerializeField] private Sprite _foot;
    [SerializeField] private Sprite _prop;
    [SerializeField] private bool _isBottomSkirt;
    [SerializeField] private bool _shouldPropCoverHand;

    public ECostumeType CostumeType => _costumeType;
    public ItemRarity _CostumeRarity => _costumeRarity;
    public Sprite _Hat => _hat;
    public Sprite _Head => _head;
    public Sprite _Torso => _torso;
    public Sprite _Shoulder => _shoulder;
    public Sprite _ForearmFront => _forearmFront;
    public Sprite _ForearmBack => _forearmBack;
    public Sprite _Bottom => _bottom;
    public Sprite _Thigh => _thigh;
    public Sprite _Shin => _shin;
    public Sprite _Foot => _foot;
    public Sprite _Prop => _prop;
    public bool _IsBottomSkirt => _isBottomSkirt;
    public bool _ShouldPropCoverHand => _shouldPropCoverHand;
}
