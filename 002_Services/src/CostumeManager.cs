using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Managments the player & their costume's available selectable items.
/// </summary>
public class CostumeManager : MonoBehaviour
{
    /// <summary>
    /// Instances of Selectable (shown) CostumeHat parts in the Covet scene.
    /// </summary>
    public CostumeHat selectedHat;
    /// <summary>
    /// Instances of Selectable (shown) CostumeHead parts in the Covet scene.
    /// </summary>
    public CostumeHead selectedHead;
    /// <summary>
    /// Instances of Selectable (shown) CostumeTop parts in the Covet scene.
    /// </summary>
    public CostumeTop selectedTop;
    /// <summary>
    /// Instances of Selectable (shown) CostumeBottom parts in the Covet scene.
    /// </summary>
    public CostumeBottom selectedBottom;
    /// <summary>
    /// Instances of Selectable (shown) CostumeProp parts in the Covet scene.
    /// </summary>
    public CostumeProp selectedProp;

    /// <summary>
    /// Sprites for the selected items background image. Default / Base line background as well in this case
    /// </summary>
    public Sprite defaultBack;
    /// <summary>
    /// Sprites for the selected items background image. Common background as well in this case
    /// </summary>
    public Sprite commonBack;
    /// <summary>
    /// Sprites for the selected items background image. Rare background as well in this case
    /// </summary>
    public Sprite rareBack;
    /// <summary>
    /// Sprites for the selected items background image. Legenday background as well in this case
    /// </summary>
    public Sprite legendaryBack;
    /// <summary>
    /// Backgrounds for the PREMIUM and ACHIEVEMENTS rarities returned by GetRarityBack.
    /// </summary>
    public Sprite premiumBack;
    public Sprite achivementsBack;

    /// <summary>
    /// The CostumeSelector used to manage this class.
    /// </summary>
    public HatSelector hatSelector;
    /// <summary>
    /// The CostumeSelector used to manage this class.
    /// </summary>
    public PropSelector propSelector;
    /// <summary>
    /// The CostumeSelector used to manage this class.
    /// </summary>
    public HeadSelector headSelector;
    /// <summary>
    /// The CostumeSelector used to manage this class.
    /// </summary>
    public TopSelector topSelector;
    /// <summary>
    /// The CostumeSelector used to manage this class.
    /// </summary>
    public BottomSelector bottomSelector;

    /// <summary>
    /// The player instance of CustomizationPlayerController.  Contains a list of all the costumes (PlayerCostumeSettings) available to player
    /// at runtime (not covet scene runtime), and sets the ESliderColor style for each of the costumes color for outlining the costumes renderer.
    /// </summary>
    public CustomizationPlayerController player;

    /// <summary>
    /// Empty on purpose. Setup runs through Initialize, which CostumePageView.Start calls after the
    /// list manager has been initialized.
    /// </summary>
    private void Start()
    {

    }


    /// <summary>
    /// Updates the selections for this instance.
    /// </summary>
    /// <param name="hat"> CostumeHat the selector has chosen. </param>
    /// <param name="head"> CostumeHead the selector has chosen. </param>
    /// <param name="top"> CostumeTop the selector has chosen. </param>
    /// <param name="bottom"> CostumeBottom the selector has chosen. </param>
    /// <param name="prop"> CostumeProp the selector has chosen. </param>
    public void UpdateSelection(CostumeHat hat, CostumeHead head, CostumeTop top, CostumeBottom bottom, CostumeProp prop)
    {
        // Will call each instances individually

        hatSelector.UpdateSelected(hat);
        // Each selector receives its part even when it is null; how null is handled is up to the
        // selector.
        headSelector.UpdateSelected(head);
        topSelector.UpdateSelected(top);
        bottomSelector.UpdateSelected(bottom);
        propSelector.UpdateSelected(prop);

    }

    /// <summary>
    /// Updates the invokes an initialization of each indiviual selector component.  Basically, lets each individual type know about the current costume manager and player instances in the scene at runtime.
    /// Instatiating these instances creates the seletable parts for the covet scene scrollectview.
    /// </summary>
    public void Initialize()
    {
        // The selectors build their selectable parts here. Parts that are already saved as
        // selected can call back into this manager during this step and set the selected fields.
        hatSelector.Initialize(this, player);
        propSelector.Initialize(this, player);
        headSelector.Initialize(this, player);
        topSelector.Initialize(this, player); // Torso
        bottomSelector.Initialize(this, player);

        // Runs after all selectors, so a hat or prop selected during setup is not cleared.
        ValidateInitializedEquipment();
    }

    /// <summary>
    /// Validates that deselected selectable costume parts are noted. Updates the player view by removing that respective part.
    /// </summary>
    private void ValidateInitializedEquipment()
    {
        //Validate that each select part is now registered as deselected

        if (selectedHat == null)
        {
            // With no saved hat, the hat is removed from the player model.
            OnCostumeHatDeselected(null);
        }

        if (selectedProp == null)
        {
            OnCostumePropDeselected(null);
        }
    }

    /// <summary>
    /// Returns the sprite background from the given rarity mode.  For covet view labels.
    /// </summary>
    /// <param name="costume"> The costume's rarity mode. </param>
    /// <returns></returns>
    public Sprite GetRarityBack(PlayerCostumeSetting costume)
    {
        // Any rarity value not listed falls back to the default background.
        switch (costume._CostumeRarity)
        {
            case ItemRarity.DEFAULT: return defaultBack;
            case ItemRarity.COMMON: return commonBack;
            case ItemRarity.RARE: return rareBack;
            case ItemRarity.LEGENDARY: return legendaryBack;
            case ItemRarity.PREMIUM: return premiumBack;
            case ItemRarity.ACHIEVEMENTS: return achivementsBack;
            default: return defaultBack;
        }
    }




    /// <summary>
    /// Updates the player mesh and the selected attribute to the hat param.
    /// </summary>
    /// <param name="hat"> New costume hat to update the player view with.  </param>
    public void OnCostumeHatSelected(CostumeHat hat)
    {
        // Any basic layout will be found in OnCostumeHeadSelected below. Any variations in the layout 
        // will be found in their respective tailored methods
        if (selectedHat)
        {
            // Unhighlights the current hat before storing the new one, so only one hat shows as
            // selected.
            selectedHat.OnDeselected();
        }
        selectedHat = hat;

        player.UpdateCostumeHat(hat.costume._Hat);
    }

    /// <summary>
    /// Deselects the current hat and removes the hat from the player view.
    /// </summary>
    /// <param name="hat"> The deselected costume hat.  </param>
    public void OnCostumeHatDeselected(CostumeHat hat)
    {
        // Any basic layout will be found in OnCostumeHeadSelected below. Any variations in the layout 
        // will be found in their respective tailored methods
        if (selectedHat)
        {
            // Unlike the list manager, this version also clears the old hat's highlight, so
            // callers do not need to do it themselves.
            selectedHat.OnDeselected();
        }
        selectedHat = null;
        player.UpdateCostumeHat(null);
    }

    /// <summary>
    /// Updates the player mesh and the selected attribute to the head param.
    /// </summary>
    /// <param name="head"> New costume head to update the player view with.  </param>
    public void OnCostumeHeadSelected(CostumeHead head)
    {
        // Replacement order: unhighlight the old head, store the new one, then update the model.
        if (selectedHead)
        {
            selectedHead.OnDeselected();
        }
        selectedHead = head;

        // head must not be null; the player is updated from its costume data.
        player.UpdateCostumeHead(head.costume._Head);
    }

    /// <summary>
    /// Updates the selectedTop to the given top, and updates the players costume top part.  Satisfies the attribute interface.
    /// </summary>
    /// <param name="top"> New costume top to update the player view with.  </param>
    public void OnCostumeTopSelected(CostumeTop top)
    {
        // Replacement order: unhighlight the old top, store the new one, then update the model.
        if (selectedTop)
        {
            selectedTop.OnDeselected();
        }
        selectedTop = top;

        // Arguments for this call will be provided from the given top param
        player.UpdateCostumeTop(top.costume._Torso, top.costume._Shoulder, top.costume._ForearmFront, top.costume._ForearmBack);
    }

    /// <summary>
    /// Sets the costume bottom selectedBottom to the parameter given.  Updates the player, and associated fields (to notify selected part).
    /// </summary>
    /// <param name="bottom"> The new bottom to update the player costume selection. </param>
    public void OnCostumeBottomSelected(CostumeBottom bottom)
    {
        // Replacement order: unhighlight the old bottom, store the new one, then update the model.
        if (selectedBottom)
        {
            selectedBottom.OnDeselected();
        }
        selectedBottom = bottom;

        // Returns off for player skirt by default, but if the items set is_skirt to true, turn on the player skirt
        player.UpdateCostumeBottom(bottom.costume._Bottom, bottom.costume._Thigh, bottom.costume._Shin, bottom.costume._Foot, false, bottom.costume._IsBottomSkirt);
    }

    /// <summary>
    /// Updates the selectedProp, then updates the player's costume prop to the prop given as an argument.  Satisfies the attribute interface.
    /// </summary>
    /// <param name="prop"> New costume prop to update the player view with.  </param>
    public void OnCostumePropSelected(CostumeProp prop)
    {
        // Only deselect currently enqued cosutme
        if (selectedProp)
        {
            // Clears the previous prop's highlight before the new prop is stored.
            selectedProp.OnDeselected();
        }
        // Select the new costume & update the player model
        selectedProp = prop;
        player.UpdateCostumeProp(prop.costume._Prop, false, prop.costume._ShouldPropCoverHand);
    }

    /// <summary>
    /// Deselects the current prop and removes the prop from the player view.
    /// </summary>
    /// <param name="prop"> The deselected costume prop.  </param>
    public void OnCostumePropDeselected(CostumeProp prop)
    {
        // Only deselect currently enqued cosutme
        if (selectedProp)
        {
            // Calling this with no prop selected still clears the prop from the player model.
            selectedProp.OnDeselected();
        }
        // Clear the selection & update the player model
        selectedProp = null;
        player.UpdateCostumeProp(null);
    }


    /// <summary>
    /// Saves the currently selected costume attributes to the preferences (which will be referencable while in-game).
    /// </summary>
    public void CommitChangesOnExit()
    {
        // Set the selected items in gameprefs
        GamePreferences.Instance.SetSelectedCostumePart(selectedHat == null ? ECostumeType.NONE : selectedHat.costume.CostumeType, ECostumePart.Hat);
        // An empty head, top or bottom is not saved, so the earlier saved choice remains; only hat
        // and prop are saved as NONE.
        if (selectedHead != null)
        {
            GamePreferences.Instance.SetSelectedCostumePart(selectedHead.costume.CostumeType, ECostumePart.Head);
        }
        if (selectedTop != null)
        {
            GamePreferences.Instance.SetSelectedCostumePart(selectedTop.costume.CostumeType, ECostumePart.Top);
        }
        if (selectedBottom != null)
        {
            GamePreferences.Instance.SetSelectedCostumePart(selectedBottom.costume.CostumeType, ECostumePart.Bottom);
        }
        GamePreferences.Instance.SetSelectedCostumePart(selectedProp == null ? ECostumeType.NONE : selectedProp.costume.CostumeType, ECostumePart.Prop);

        // Update the equipment of the player customizations
        PlayerCustomizations.Instance.UpdateEquipment();
    }
}
