/*
 * Fills CostumeSelector with the costumes that have a prop sprite and forwards a chosen prop to
 * costumeManager. UpdateSelected carries a list-view choice over into this selector, including
 * dropping the prop.
 */
using UnityEngine;

public class PropSelector : CostumeSelector<CostumeProp>
{
    protected override ECostumePart Part => ECostumePart.Prop;
    protected override bool HasPart(PlayerCostumeSetting costume) => costume._Prop != null;
    protected override void InitializeItem(CostumeProp item, int index, PlayerCostumeSetting costume, Sprite back, bool isSelected) => item.Initialize(index, this, null, costume, back, isSelected);
    protected override void ReportSelected(CostumeProp item) => costumeManager.OnCostumePropSelected(item);

    public void UpdateSelected(CostumeProp prop)
    {
        // A null prop from the list view means no prop is held.
        if (prop == null)
        {
            costumeManager.OnCostumePropDeselected(null);
        }
        else if (FindSameType(prop.costume) is CostumeProp same)
        {
            // Only the item with the same costume type is marked; a prop whose type has no item
            // here changes nothing.
            same.SetSelected();
        }
    }
}
