/*
 * Fills the shared CostumeSelector with the costumes that have a hat sprite and sends a chosen hat
 * on to costumeManager. UpdateSelected carries a choice made in the list view over into this
 * selector.
 */
using UnityEngine;

public class HatSelector : CostumeSelector<CostumeHat>
{
    protected override ECostumePart Part => ECostumePart.Hat;
    protected override bool HasPart(PlayerCostumeSetting costume) => costume._Hat != null;
    protected override void InitializeItem(CostumeHat item, int index, PlayerCostumeSetting costume, Sprite back, bool isSelected) => item.Initialize(index, this, null, costume, back, isSelected);
    protected override void ReportSelected(CostumeHat item) => costumeManager.OnCostumeHatSelected(item);

    public void UpdateSelected(CostumeHat hat)
    {
        // A null hat from the list view means no hat is worn.
        if (hat == null)
        {
            costumeManager.OnCostumeHatDeselected(null);
        }
        else if (FindSameType(hat.costume) is CostumeHat same)
        {
            // Only the item with the same costume type is marked; a hat whose type has no item
            // here changes nothing.
            same.SetSelected();
        }
    }
}
