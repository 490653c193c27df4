/*
 * Gives the shared CostumePart logic the top's slot, its four sprites and the two manager
 * callbacks for the list and selector views.
 */
using UnityEngine;

/// <summary>
/// A top item of the covet scene (see CostumePart): torso, shoulder and both forearms.
/// </summary>
public class CostumeTop : CostumePart
{
    public void Initialize(int index, TopSelector topSelector, PlayerCostumeInstance costumeInstance, PlayerCostumeSetting costume, Sprite back, bool isSelected)
    {
        // The list view passes no selector, so no CostumeManager is passed either.
        Initialize(index, topSelector, topSelector ? topSelector.costumeManager : null, costumeInstance, costume, back, isSelected);
    }

    protected override ECostumePart Part => ECostumePart.Top;
    /// <summary>
    /// The order must match the images array; if any of the four is null, the item's image is
    /// hidden.
    /// </summary>
    protected override Sprite[] Sprites => new[] { costume._Torso, costume._Shoulder, costume._ForearmFront, costume._ForearmBack };
    protected override void ReportSelected(CostumeListManager listManager) => listManager.OnCostumeTopSelected(this);
    protected override void ReportSelected(CostumeManager manager) => manager.OnCostumeTopSelected(this);
}
