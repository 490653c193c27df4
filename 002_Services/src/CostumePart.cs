using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shared part of the hat, head, top and bottom items, as CostumeProp is for the prop. costumeInstance is
/// set in the list view, where the item reports to the row's CostumeListManager; in the selector view it
/// reports to the CostumeManager and its selector.
/// </summary>
public abstract class CostumePart : CustomizationItem, CostumeListManager.SelectablePart
{
    public bool isUnlocked = false;
    /// <summary>
    /// One image per sprite of the part, in the order of Sprites.
    /// </summary>
    public Image[] images;
    [HideInInspector]
    public PlayerCostumeInstance costumeInstance;
    [HideInInspector]
    public PlayerCostumeSetting costume;
    public int index;

    private bool isSelected = false;
    private ItemListScrollView.ScrollEventReciever selector;
    private CostumeManager costumeManager;

    protected abstract ECostumePart Part { get; }
    protected abstract Sprite[] Sprites { get; }
    protected abstract void ReportSelected(CostumeListManager listManager);
    protected abstract void ReportSelected(CostumeManager manager);

    private bool HasPart => Array.TrueForAll(Sprites, sprite => sprite != null);

    protected void Initialize(int index, ItemListScrollView.ScrollEventReciever selector, CostumeManager costumeManager, PlayerCostumeInstance costumeInstance, PlayerCostumeSetting costume, Sprite back, bool isSelected)
    {
        this.index = index;
        this.selector = selector;
        this.costumeManager = costumeManager;
        this.costumeInstance = costumeInstance;
        this.costume = costume;
        Initialize(back);

        // Default rarity parts are always usable, whatever the saved unlock state; locked parts are
        // drawn as a black silhouette.
        isUnlocked = costume._CostumeRarity == ItemRarity.DEFAULT || GamePreferences.Instance.IsCostumePartUnlocked(costume, Part);
        if (isUnlocked)
        {
            SetItemUnlocked();
        }
        else
        {
            SetItemLocked();
        }
        Sprite[] sprites = Sprites;
        for (int i = 0; i < images.Length; i++)
        {
            images[i].sprite = sprites[i];
            images[i].color = isUnlocked ? Color.white : Color.black;
        }

        if (isSelected)
        {
            SetSelected();
        }
        else
        {
            OnDeselected();
        }

        // A costume without this part shows no image in its item.
        transform.GetChild(0).gameObject.SetActive(HasPart);
    }

    /// <summary>
    /// Selects this part and reports it. The manager is told first, so its clearing of the previous
    /// selection cannot unmark this item when it is already the selected one.
    /// </summary>
    public void SetSelected()
    {
        if (costumeInstance)
        {
            // In the list view, a costume without this part is highlighted but not reported.
            if (HasPart)
            {
                ReportSelected(costumeInstance.costumeListManager);
            }
        }
        else
        {
            ReportSelected(costumeManager);
            selector.OnItemPressed(index);
        }
        isSelected = true;
        OnItemSelected();
    }

    public void OnButtonPressed()
    {
        AudioController.instance.PlayButtonClick();

        // Locked parts ignore presses apart from the click sound.
        if (!isUnlocked)
        {
            return;
        }
        if (!isSelected)
        {
            SetSelected();
        }
        else if (costumeInstance && Part == ECostumePart.Hat)
        {
            // Only the hat can be taken off, and only in the list view (as the prop can); head, top
            // and bottom always keep a selection.
            OnDeselected();
            costumeInstance.costumeListManager.OnCostumeHatDeselected(this as CostumeHat);
        }
    }

    /// <summary>
    /// Resets the local state and look only; managers call it while replacing their selection.
    /// </summary>
    public void OnDeselected()
    {
        isSelected = false;
        OnItemDeselected();
    }
}
