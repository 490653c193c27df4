using UnityEngine;

/// <summary>
/// A hat item of the covet scene (see CostumePart); the hat can be taken off in the list view.
/// </summary>
public class CostumeHat : CostumePart
{
    public void Initialize(int index, HatSelector hatSelector, PlayerCostumeInstance costumeInstance, PlayerCostumeSetting costume, Sprite back, bool isSelected)
    {
        Initialize(index, hatSelector, hatSelector ? hatSelector.costumeManager : null, costumeInstance, costume, back, isSelected);
    }

    protected override ECostumePart Part => ECostumePart.Hat;
    protected override Sprite[] Sprites => new[] { costume._Hat };
    protected override void ReportSelected(CostumeListManager listManager) => listManager.OnCostumeHatSelected(this);
    protected override void ReportSelected(CostumeManager manager) => manager.OnCostumeHatSelected(this);
}
