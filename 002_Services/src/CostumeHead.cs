/*
 * Ties a head costume item to its HeadSelector and that selector's costumeManager. It tells
 * CostumePart that the head is drawn from the single _Head sprite and which callbacks report its
 * selection.
 */
using UnityEngine;

/// <summary>
/// A head item of the covet scene (see CostumePart).
/// </summary>
public class CostumeHead : CostumePart
{
    public void Initialize(int index, HeadSelector headSelector, PlayerCostumeInstance costumeInstance, PlayerCostumeSetting costume, Sprite back, bool isSelected)
    {
        // A missing or destroyed selector also passes null for the manager.
        Initialize(index, headSelector, headSelector ? headSelector.costumeManager : null, costumeInstance, costume, back, isSelected);
    }

    protected override ECostumePart Part => ECostumePart.Head;
    protected override Sprite[] Sprites => new[] { costume._Head };
    protected override void ReportSelected(CostumeListManager listManager) => listManager.OnCostumeHeadSelected(this);
    protected override void ReportSelected(CostumeManager manager) => manager.OnCostumeHeadSelected(this);
}
