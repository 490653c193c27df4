/*
 * Fills CostumeSelector with the costumes that have all four top sprites and forwards a chosen top
 * to costumeManager. UpdateSelected marks the item of the same costume type as a top picked in the
 * list view.
 */
using UnityEngine;

public class TopSelector : CostumeSelector<CostumeTop>
{
    protected override ECostumePart Part => ECostumePart.Top;
    /// <summary>
    /// A costume missing any one of the four sprites is left out of this selector.
    /// </summary>
    protected override bool HasPart(PlayerCostumeSetting costume) => costume._Torso != null && costume._Shoulder != null && costume._ForearmFront != null && costume._ForearmBack != null;
    protected override void InitializeItem(CostumeTop item, int index, PlayerCostumeSetting costume, Sprite back, bool isSelected) => item.Initialize(index, this, null, costume, back, isSelected);
    protected override void ReportSelected(CostumeTop item) => costumeManager.OnCostumeTopSelected(item);

    /// <summary>
    /// A null top keeps the current one: a top is always worn.
    /// </summary>
    public void UpdateSelected(CostumeTop top)
    {
        if (top != null && FindSameType(top.costume) is CostumeTop same)
        {
            same.SetSelected();
        }
    }
}
