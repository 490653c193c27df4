using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds costume data for a props costume in the covet scene.
/// </summary>
public class CostumeProp : CustomizationItem
{
    /// <summary>
    /// For Collection method to aide indicating, this prop / costume part is locked or not.
    /// </summary>
    public bool isUnlocked = false;
    /// <summary>
    /// Flag to indicate that this costume prop is currently selected.
    /// </summary>
    bool isSelected = false;
    /// <summary>
    /// The image containing our prop costume sprite.
    /// </summary>
    public Image prop;
    /// <summary>
    /// For Collection method to aide in passing a reference of the current costume instance to the one's with empty values.
    /// </summary>
    [HideInInspector]
    public PlayerCostumeInstance costumeInstance;
    /// <summary>
    /// The costume's settings associated with this costume (this prop)
    /// </summary>
    [HideInInspector]
    public PlayerCostumeSetting costume;
    /// <summary>
    /// When the covet scene is in the collection mode, this will be the handle for the collection PropSelector
    /// </summary>
    PropSelector propSelector;
    /// <summary>
    /// For Collection method to aide in invoking the correct onpress event.
    /// </summary>
    public int index;

    /// <summary>
    /// costumeInstance is null in the selector view and set in the list view; SetSelected and
    /// OnButtonPressed branch on it. In the selector view, propSelector must be set.
    /// </summary>
    public void Initialize(int index, PropSelector propSelector, PlayerCostumeInstance costumeInstance, PlayerCostumeSetting costume, Sprite back, bool isSelected)
    {
        // Initialize variables
        this.index = index;
        this.propSelector = propSelector;
        this.costume = costume;
        this.costumeInstance = costumeInstance;

        // The base item setup with the rarity background runs before the lock state and selection
        // are applied.
        Initialize(back);

        // Set costume
        prop.sprite = costume._Prop;

        // Unlock costume
        // Default rarity will always bee unlocked.
        if (costume._CostumeRarity == ItemRarity.DEFAULT)
        {
            // Default rarity props are always usable, whatever the saved unlock state.
            this.isUnlocked = true;
        }
        else
        {
            this.isUnlocked = GamePreferences.Instance.IsCostumePartUnlocked(costume, ECostumePart.Prop);
        }

        // After the basecase default prop has been checked, check again if costume prop is unlocked
        if (isUnlocked)
        {
            SetItemUnlocked();
            // Locked props are drawn as a black silhouette; unlocked ones in their own colors.
            prop.color = Color.white;
        }
        else
        {
            SetItemLocked();
            prop.color = Color.black;
        }


        // Should be known at this moment wether costume prop part.costume prop is already selected
        this.isSelected = GamePreferences.Instance.GetSelectedCostumePart(ECostumePart.Prop).Equals(costume.CostumeType);
        // A prop that matches the saved selected type is selected on creation, which reports it to
        // the owning manager during Initialize.
        if (this.isSelected)
        {
            OnItemSelected();
            SetSelected();
        }
        else
        {
            OnItemDeselected();
        }

        // Check that the costume provided by the costume setting (CostumeSetting) has a prop sprite.
        if (costume._Prop == null)
        {
            // Disable the child item that contains the image component
            transform.GetChild(0).gameObject.SetActive(false);
            // Returns after selection has already been applied, so a costume without a prop sprite
            // can still be saved as selected but shows no image.
            return;
        }
    }

    /// <summary>
    /// Selects this costume prop.  Set the var .isSelected & calls CostumeManageController method OnCostumePropSelected(this).
    /// </summary>
    public void SetSelected()
    {
        isSelected = true;
        OnItemSelected();
        // If this costume propal host is loaded, that means we are in the Collection List view,
        // Used for passing the CostumeProp class that is workable for the costume lists currently managed member variable selected costume prop
        if (costumeInstance)
        {
            // Only in this mode can a costume propal host exist
            // If the costume prop has a host gameobject as a child, then set it selected
            if (costume._Prop != null)
            {
                // In the list view, a costume without a prop sprite is highlighted locally but not
                // reported to the list manager.
                costumeInstance.costumeListManager.OnCostumePropSelected(this);
            }
        }
        else
        {
            propSelector.costumeManager.OnCostumePropSelected(this);
            // The manager is notified before the selector's pressed index is updated;
            // OnButtonPressed uses the reverse order.
            propSelector.OnItemPressed(index);
        }
    }

    /// <summary>
    /// Event when a prop costume is selected.  Updates the effected player based on which view (Costume) is being managed.
    /// </summary>
    public void OnButtonPressed()
    {
        AudioController.instance.PlayButtonClick();

        // Locked props ignore presses apart from the click sound.
        if (isUnlocked)
        {
            if (!isSelected)
            {
                isSelected = true;
                OnItemSelected();
                // See above for explanation
                if (costumeInstance)
                {
                    costumeInstance.costumeListManager.OnCostumePropSelected(this);
                }
                else
                {
                    propSelector.OnItemPressed(index);
                    propSelector.costumeManager.OnCostumePropSelected(this);
                    AudioController.instance.PlayPageSwoosh();
                }
            }
            else
            {
                // If the prop is costume selected (basically activated costume), we can deselect it
                // Will have to submit another call the the Controller that the item has been deselected for saving, and updating.
                if (costumeInstance) // Deselecting is only possible in the list view.
                {
                    // A second press on the selected prop deselects it, but only in the list view.
                    // In the selector view, a press on the selected prop does nothing.
                    OnItemDeselected();
                    isSelected = false;
                    costumeInstance.costumeListManager.OnCostumePropDeselected(this);
                }
            }
        }
    }

    /// <summary>
    /// Appears as selectable, but only for the sake of the costume covet views.  
    /// Will satisfy the interface method though, and call the parents method whenever a costume part is deselected.
    /// </summary>
    public void OnDeselected()
    {
        // This only resets local state and visuals. It never calls a manager, so managers can call
        // it while replacing their selection without looping.
        isSelected = false;
        OnItemDeselected();
    }

    /// <summary>
    /// The representable tag of this costume part.
    /// </summary>
    public static readonly string costumePart = "prop";
}
