/*
 * Fills CostumeSelector with the costumes that have a head sprite and forwards a chosen head to
 * costumeManager. UpdateSelected marks the item of the same costume type as a head picked
 * elsewhere.
 */
using UnityEngine;

public class HeadSelector : CostumeSelector<CostumeHead>
{
    protected override ECostumePart Part => ECostumePart.Head;
    protected override bool HasPart(PlayerCostumeSetting costume) => costume._Head != null;
    protected override void InitializeItem(CostumeHead item, int index, PlayerCostumeSetting costume, Sprite back, bool isSelected) => item.Initialize(index, this, null, costume, back, isSelected);
    protected override void ReportSelected(CostumeHead item) => costumeManager.OnCostumeHeadSelected(item);

    /// <summary>
    /// A null head keeps the current one: a head is always worn.
    /// </summary>
    public void UpdateSelected(CostumeHead head)
    {
        // A head whose type has no item in this selector changes nothing.
        if (head != null && FindSameType(head.costume) is CostumeHead same)
        {
            same.SetSelected();
        }
    }
}
