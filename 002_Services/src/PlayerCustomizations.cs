using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene singleton holding every costume of the game and dressing the in-game player in the saved
/// selection.
/// </summary>
public class PlayerCustomizations : MonoSingleton<PlayerCustomizations>
{
    public List<PlayerCostumeSetting> costumes;
    /// <summary>
    /// The in-game player that UpdateEquipment dresses.
    /// </summary>
    public CustomizationPlayerController player;

    /// <summary>
    /// Puts the saved parts on the player; a part saved as NONE (or of no listed costume) is taken off.
    /// </summary>
    public void UpdateEquipment()
    {
        PlayerCostumeSetting hat = GetSelectedCostume(ECostumePart.Hat);
        PlayerCostumeSetting head = GetSelectedCostume(ECostumePart.Head);
        PlayerCostumeSetting top = GetSelectedCostume(ECostumePart.Top);
        PlayerCostumeSetting bottom = GetSelectedCostume(ECostumePart.Bottom);
        PlayerCostumeSetting prop = GetSelectedCostume(ECostumePart.Prop);

        player.UpdateCostumeHat(hat?._Hat);
        player.UpdateCostumeHead(head?._Head);
        player.UpdateCostumeTop(top?._Torso, top?._Shoulder, top?._ForearmFront, top?._ForearmBack);
        player.UpdateCostumeBottom(bottom?._Bottom, bottom?._Thigh, bottom?._Shin, bottom?._Foot, false, bottom?._IsBottomSkirt == true);
        player.UpdateCostumeProp(prop?._Prop, false, prop?._ShouldPropCoverHand == true);
    }

    /// <summary>
    /// Re-reads the saved selection after VIP is lost, as the VIP costume's parts are no longer the saved ones.
    /// </summary>
    public void RefreshCosmetics()
    {
        UpdateEquipment();
    }

    private PlayerCostumeSetting GetSelectedCostume(ECostumePart part)
    {
        ECostumeType costumeType = GamePreferences.Instance.GetSelectedCostumePart(part);
        return costumes.Find(costume => costume.CostumeType == costumeType);
    }
}
