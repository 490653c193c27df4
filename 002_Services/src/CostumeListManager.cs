using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// Used in the costume Covet scene. Is the Manager for Instances of CustomizationPlayerControllers that lists the costume parts available for selection to the player.
/// </summary>
public class CostumeListManager : MonoBehaviour
{
    #region SelectablePart Interface
    public interface SelectablePart
    {
        void OnDeselected();
    }
    #endregion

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
    /// Mannequine / Player instances in the Covet scene.
    /// </summary>
    private PlayerCostumeInstance[] instances;
    /// <summary>
    /// The CustomizationPlayerController of our in-game player (e) -> Get's the mesh during play
    /// </summary>
    public CustomizationPlayerController player;
    /// <summary>
    /// The Prefab for the instances of player (CustomizationPlayerController).
    /// </summary>
    public GameObject costumePrefab;

    /// <summary>
    /// Updates the current selection of available costume selectable parts.
    /// </summary>
    /// <param name="hat"> In-game player's CostumeHat part.  </param>
    /// <param name="head"> In-game player's CostumeHead part.  </param>
    /// <param name="top"> In-game player's CostumeTop part.  </param>
    /// <param name="bottom"> In-game player's CostumeBottom part.  </param>
    /// <param name="prop"> In-game player's CostumeProp part.  </param>
    public void UpdateSelection(CostumeHat hat, CostumeHead head, CostumeTop top, CostumeBottom bottom, CostumeProp prop)
    {
        // Update our costumes for the player view
        if (hat != null)
        {
            // When a hat is already selected and it is of the same costume type, nothing is done,
            // so the list keeps its current hat highlighted instead of selecting it a second time.
            if (selectedHat != null)
            {
                if (!selectedHat.costume.CostumeType.Equals(hat.costume.CostumeType))
                {
                    // Searches costume instances in list order and stops at the first match on
                    // costume type. SetSelected on that part is expected to call back into
                    // OnCostumeHatSelected, which deselects the previous hat.
                    for (int i = 0; i < instances.Length; i++)
                    {
                        if (instances[i].hat.costume.CostumeType.Equals(hat.costume.CostumeType))
                        {
                            instances[i].hat.SetSelected();
                            break;
                        }
                    }
                }
            }
            else
            {
                // When no hat is selected yet, the same search runs without the type comparison.
                // If no instance matches, the selection is left empty.
                for (int i = 0; i < instances.Length; i++)
                {
                    if (instances[i].hat.costume.CostumeType.Equals(hat.costume.CostumeType))
                    {
                        instances[i].hat.SetSelected();
                        break;
                    }
                }
            }
        }
        else
        {
            // A null hat from the other view means no hat is worn, so the list drops its own hat
            // and clears the hat from the player model.
            if (selectedHat != null)
            {
                // Set the current costume part to deselected
                selectedHat.OnDeselected();
                // Later update the player view.
                OnCostumeHatDeselected(null);
            }
        }

        // Update our costumes for the player view
        if (head != null)
        {
            // Head has no else branch for a null head. A head selected in the list stays selected
            // even when the selector passes null.
            if (selectedHead != null)
            {
                if (!selectedHead.costume.CostumeType.Equals(head.costume.CostumeType))
                {
                    for (int i = 0; i < instances.Length; i++)
                    {
                        if (instances[i].head.costume.CostumeType.Equals(head.costume.CostumeType))
                        {
                            instances[i].head.SetSelected();
                            break;
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < instances.Length; i++)
                {
                    if (instances[i].head.costume.CostumeType.Equals(head.costume.CostumeType))
                    {
                        instances[i].head.SetSelected();
                        break;
                    }
                }
            }
        }

        // Update our costumes for the player view
        if (top != null)
        {
            // Top, like head and bottom, is never cleared here when the incoming value is null;
            // only hat and prop can be empty.
            if (selectedTop != null)
            {
                if (!selectedTop.costume.CostumeType.Equals(top.costume.CostumeType))
                {
                    for (int i = 0; i < instances.Length; i++)
                    {
                        if (instances[i].top.costume.CostumeType.Equals(top.costume.CostumeType))
                        {
                            instances[i].top.SetSelected();
                            break;
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < instances.Length; i++)
                {
                    if (instances[i].top.costume.CostumeType.Equals(top.costume.CostumeType))
                    {
                        instances[i].top.SetSelected();
                        break;
                    }
                }
            }
        }

        // Update our costumes for the player view
        if (bottom != null)
        {
            // Bottom keeps its current selection when the incoming bottom is null, the same way as
            // head and top.
            if (selectedBottom != null)
            {
                if (!selectedBottom.costume.CostumeType.Equals(bottom.costume.CostumeType))
                {
                    for (int i = 0; i < instances.Length; i++)
                    {
                        if (instances[i].bottom.costume.CostumeType.Equals(bottom.costume.CostumeType))
                        {
                            instances[i].bottom.SetSelected();
                            break;
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < instances.Length; i++)
                {
                    if (instances[i].bottom.costume.CostumeType.Equals(bottom.costume.CostumeType))
                    {
                        instances[i].bottom.SetSelected();
                        break;
                    }
                }
            }
        }

        // Update our costumes for the player view
        if (prop != null)
        {
            if (selectedProp != null)
            {
                if (!selectedProp.costume.CostumeType.Equals(prop.costume.CostumeType))
                {
                    for (int i = 0; i < instances.Length; i++)
                    {
                        if (instances[i].prop.costume.CostumeType.Equals(prop.costume.CostumeType))
                        {
                            instances[i].prop.SetSelected();
                            break;
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < instances.Length; i++)
                {
                    if (instances[i].prop.costume.CostumeType.Equals(prop.costume.CostumeType))
                    {
                        instances[i].prop.SetSelected();
                        break;
                    }
                }
            }
        }
        else
        {
            // A null prop clears both the highlighted list part and the prop on the player model,
            // matching the hat branch.
            if (selectedProp != null)
            {
                // Set the current costume part to deselected
                selectedProp.OnDeselected();
                // Later update the player view.
                OnCostumePropDeselected(null);
            }
        }
    }

    /// <summary>
    /// Initializes instances of PlayerCostumeInstance, and validates any deselected instances of currently attribute selectable Costumes.
    /// </summary>
    public void Initialize()
    {
        // The lists must exist before validation runs, because creating instances can select saved
        // parts, which sets selectedHat and selectedProp.
        PopulateCostumeLists();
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
            // The hat is the only optional slot besides the prop. If no saved hat was selected
            // while the lists were built, the player model is cleared so it shows no hat.
            OnCostumeHatDeselected(null);
        }

        // Head, top and bottom are not checked here, so the player model keeps whatever those
        // parts already showed.
        if (selectedProp == null)
        {
            OnCostumePropDeselected(null);
        }
    }

    /// <summary>
    /// Populates the private field, instances (of player) to aide in the selection and previewing of costume's seletable part.parts
    /// </summary>
    private void PopulateCostumeLists()
    {
        // Since we don't know when a costume's parts become unlocked, we need to sort the list

        // Sort the costumes out into a temporary dictionary
        Dictionary<PlayerCostumeSetting, bool> allCostumes = new Dictionary<PlayerCostumeSetting, bool>();
        // Each costume appears once as a dictionary key. A duplicate setting in
        // PlayerCustomizations.Instance.costumes would make Add throw.
        foreach (PlayerCostumeSetting costume in PlayerCustomizations.Instance.costumes)
        {
            // We will set the key to if the costume is unlocked
            allCostumes.Add(costume, IsAnyPartUnlockedInCostume(costume));
        }

        // The returned order by from the given rarity mode
        var orderByResult = allCostumes.OrderByDescending(item => item.Value);

        // What each portion of the order collection should list as well
        // Unlocked
        var unlockedCostumes = orderByResult.Where(item => item.Value.Equals(true)).OrderBy(item => (int)item.Key._CostumeRarity); // the actual int value of the rarity is used here
        // Locked
        var lockedCostumes = orderByResult.Where(item => item.Value.Equals(false)).OrderBy(item => (int)item.Key._CostumeRarity);

        // The key is the Costume Setting
        // The value (bool) is it's status
        Dictionary<PlayerCostumeSetting, bool> costumes = unlockedCostumes
            .Concat(lockedCostumes) // there are no repeats
            .ToDictionary(
                item => item.Key,
                item => item.Value);

        // Instances are created in display order: unlocked costumes by ascending rarity value,
        // then locked ones by ascending rarity value. For example, unlocked RARE, locked COMMON
        // and unlocked COMMON give unlocked COMMON, unlocked RARE, locked COMMON. This order
        // depends on the enumeration order of the dictionary built by ToDictionary.
        instances = new PlayerCostumeInstance[costumes.Count];
        // ElementAt walks the dictionary from the start on each pass, so building n instances
        // takes O(n²) steps.
        for (int i = 0; i < costumes.Count(); i++)
        {
            // Get the item.key currently on the position in our ordered dictionary
            PlayerCostumeSetting key = costumes.ElementAt(i).Key;
            // Create an instance with this instance with the ordered position of the position in the dictionary
            instances[i] = CreateList(key);
        }
    }

    #region Single Costume Collection Count Methods
    /// <summary>
    /// Iters through and checksif the player has unlocked a specific part of a costume, and returns the count of the number of
    /// unlocked parts for showing players the collection status of a single costume.  Basically how close is the player to unlocking 100% of the costume?
    /// </summary>
    /// <param name="costume"> The Costume (Type/Instance) we are checking the unlocked count. </param>
    /// <returns></returns>
    private int GetUnlockedCostumePartsCount(PlayerCostumeSetting costume)
    {
        // Will call from the GamePreference's IsCostumePartUnlocked method

        int costumeCount = 0;
        // Hat
        costumeCount += (GamePreferences.Instance.IsCostumePartUnlocked(costume, ECostumePart.Hat)) ? 1 : 0;
        // Head
        costumeCount += (GamePreferences.Instance.IsCostumePartUnlocked(costume, ECostumePart.Head)) ? 1 : 0;
        // Top
        costumeCount += (GamePreferences.Instance.IsCostumePartUnlocked(costume, ECostumePart.Top)) ? 1 : 0;
        // Bottom
        costumeCount += (GamePreferences.Instance.IsCostumePartUnlocked(costume, ECostumePart.Bottom)) ? 1 : 0;
        // Prop
        costumeCount += (GamePreferences.Instance.IsCostumePartUnlocked(costume, ECostumePart.Prop)) ? 1 : 0;

        // The result ranges from 0 to 5, with one count for each of the five part slots.
        return costumeCount;
    }
    /// <summary>
    /// Checks whether any part of the given costume is unlocked in the GamePreferences.
    /// </summary>
    /// <param name="costume"></param>
    /// <returns></returns>
    private bool IsAnyPartUnlockedInCostume(PlayerCostumeSetting costume)
    {
        // Short-circuits at the first unlocked part, so an all-locked costume queries all five
        // parts.
        return (GamePreferences.Instance.IsCostumePartUnlocked(costume, ECostumePart.Hat) ||
            GamePreferences.Instance.IsCostumePartUnlocked(costume, ECostumePart.Head) ||
            GamePreferences.Instance.IsCostumePartUnlocked(costume, ECostumePart.Top) ||
            GamePreferences.Instance.IsCostumePartUnlocked(costume, ECostumePart.Bottom) ||
            GamePreferences.Instance.IsCostumePartUnlocked(costume, ECostumePart.Prop));
    }
    #endregion

    #region Instance Of Costume Part Methods
    /// <summary>
    /// Instantiates a player, that involves instantiating each selectable part for that player instance, setting their positional modifier
    /// , and setting the instance to be a child of this instance.
    /// </summary>
    /// <param name="costume"> The Costume instance used to set the costume parts of this player. </param>
    /// <returns></returns>
    private PlayerCostumeInstance CreateList(PlayerCostumeSetting costume)
    {
        // Each instance is parented under this manager's transform, so the sibling order follows
        // the creation order set in PopulateCostumeLists.
        GameObject g = Instantiate(costumePrefab, gameObject.transform);
        PlayerCostumeInstance costumeInstance = g.GetComponent<PlayerCostumeInstance>();
        // Initialize receives this manager so that its parts can report selection back through
        // costumeListManager.
        costumeInstance.Initialize(this, costume);
        return costumeInstance;
    }

    /// <summary>
    /// Updates the player mesh and the selected attribute to the hat param.
    /// </summary>
    /// <param name="hat"> New costume hat to update the player view with.  </param>
    public void OnCostumeHatSelected(CostumeHat hat)
    {
        // The previous hat's highlight is cleared before the field is replaced. Without this, two
        // hats would appear selected.
        if (selectedHat)
        {
            // OnDeselected only resets the part's visual state and does not call back into this
            // manager, so no recursion happens.
            selectedHat.OnDeselected();
        }
        selectedHat = hat;

        // hat must not be null; a null argument throws here after selectedHat has already been set
        // to null.
        player.UpdateCostumeHat(hat.costume._Hat);
    }

    /// <summary>
    /// Clears the selected hat and removes the hat from the player view.
    /// </summary>
    /// <param name="hat"> The deselected costume hat.  </param>
    public void OnCostumeHatDeselected(CostumeHat hat)
    {
        // Unlike the CostumeManager version, this does not call OnDeselected on the old hat.
        // Callers that need the highlight cleared must do it first, as UpdateSelection does.
        selectedHat = null;
        player.UpdateCostumeHat(null);
    }


    /// <summary>
    /// Updates the player mesh and the selected attribute to the head param.
    /// </summary>
    /// <param name="head"> New costume head to update the player view with.  </param>
    public void OnCostumeHeadSelected(CostumeHead head)
    {
        // Same replacement order as the hat: clear the old highlight, store the new head, then
        // update the model.
        if (selectedHead)
        {
            selectedHead.OnDeselected();
        }
        selectedHead = head;

        player.UpdateCostumeHead(head.costume._Head);
    }

    /// <summary>
    /// Updates the selectedTop to the given top, and updates the players costume top part.  Satisfies the attribute interface.
    /// </summary>
    /// <param name="top"> New costume top to update the player view with.  </param>
    public void OnCostumeTopSelected(CostumeTop top)
    {
        // The old top is unhighlighted before the new one is stored.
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
        // The old bottom is unhighlighted before the new one is stored.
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
            // The previous prop loses its highlight so that only one prop per list shows as
            // selected.
            selectedProp.OnDeselected();
        }
        // Select the new costume & update the player model
        selectedProp = prop;
        // The second argument is always false here; only _ShouldPropCoverHand varies with the
        // costume.
        player.UpdateCostumeProp(prop.costume._Prop, false, prop.costume._ShouldPropCoverHand);


    }

    /// <summary>
    /// Clears the selectedProp and removes the prop from the player view.
    /// </summary>
    /// <param name="prop"> The deselected costume prop.  </param>
    public void OnCostumePropDeselected(CostumeProp prop)
    {
        // The old prop's highlight is not cleared here; CostumeProp.OnButtonPressed deselects
        // itself before calling this.
        selectedProp = null;
        // Passing null removes the prop from the preview model.
        player.UpdateCostumeProp(null);

    }


    /// <summary>
    /// Saves the currently selected costume attributes to the preferences (which will be referencable while in-game).
    /// </summary>
    public void CommitChangesOnExit()
    {
        // Set the selected items in gameprefs
        GamePreferences.Instance.SetSelectedCostumePart(selectedHat == null ? ECostumeType.NONE : selectedHat.costume.CostumeType, ECostumePart.Hat);
        // Head, top and bottom are only written when selected, so a null selection keeps the
        // previously saved value rather than saving NONE. Hat and prop save NONE when empty.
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
    #endregion
}
