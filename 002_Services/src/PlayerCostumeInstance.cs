using UnityEngine;

/// <summary>
/// One row of the costume list: the five part items of one costume.
/// </summary>
public class PlayerCostumeInstance : MonoBehaviour
{
    public CostumeHat hat;
    public CostumeHead head;
    public CostumeTop top;
    public CostumeBottom bottom;
    public CostumeProp prop;
    /// <summary>
    /// Item backgrounds by ItemRarity value.
    /// </summary>
    public Sprite[] rarityBacks;

    [HideInInspector]
    public CostumeListManager costumeListManager;

    /// <summary>
    /// The manager is kept before the parts are built, as parts saved as selected report to it at once.
    /// </summary>
    public void Initialize(CostumeListManager costumeListManager, PlayerCostumeSetting costume)
    {
        this.costumeListManager = costumeListManager;
        Sprite back = rarityBacks[(int)costume._CostumeRarity];
        hat.Initialize(0, null, this, costume, back, IsSelected(costume, ECostumePart.Hat));
        head.Initialize(0, null, this, costume, back, IsSelected(costume, ECostumePart.Head));
        top.Initialize(0, null, this, costume, back, IsSelected(costume, ECostumePart.Top));
        bottom.Initialize(0, null, this, costume, back, IsSelected(costume, ECostumePart.Bottom));
        prop.Initialize(0, null, this, costume, back, IsSelected(costume, ECostumePart.Prop));
    }

    private static bool IsSelected(PlayerCostumeSetting costume, ECostumePart part)
    {
        return GamePreferences.Instance.GetSelectedCostumePart(part) == costume.CostumeType;
    }
}
