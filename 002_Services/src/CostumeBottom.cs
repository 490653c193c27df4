/*
 * Ties a bottom costume item to its BottomSelector and that selector's costumeManager. It gives
 * CostumePart the four sprites the bottom is drawn from and the callbacks that report a selection.
 */
using UnityEngine;

/// <summary>
/// A bottom item of the covet scene (see CostumePart): bottom, thigh, shin and foot.
/// </summary>
public class CostumeBottom : CostumePart
{
    public void Initialize(int index, BottomSelector bottomSelector, PlayerCostumeInstance costumeInstance, PlayerCostumeSetting costume, Sprite back, bool isSelected)
    {
        // A missing or destroyed selector also passes null for the manager.
        Initialize(index, bottomSelector, bottomSelector ? bottomSelector.costumeManager : null, costumeInstance, costume, back, isSelected);
    }

    protected override ECostumePart Part => ECostumePart.Bottom;
    protected override Sprite[] Sprites => new[] { costume._Bottom, costume._Thigh, costume._Shin, costume._Foot };
    protected override void ReportSelected(CostumeListManager listManager) => listManager.OnCostumeBottomSelected(this);
    protected override void ReportSelected(CostumeManager manager) => manager.OnCostumeBottomSelected(this);
}
