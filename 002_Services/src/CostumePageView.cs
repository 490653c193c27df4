using UnityEngine;

/// <summary>
/// Conrtols the costume instance selection view of each available manager per scene (covet, ingame etc)
/// </summary>
public class CostumePageView : MonoBehaviour
{
    /// <summary>
    /// The costume manager that helps switch from the costume instance selection view to the player view.
    /// </summary>
    public GameObject costumePageSelector;
    /// <summary>
    /// The costume manager that helps switch from the costume player view to the costume instance selection view to the player view.
    /// </summary>
    public GameObject costumePageList;
    /// <summary>
    /// Instance of selector manager in the covet scene.
    /// </summary>
    public CostumeManager selectorManager;
    /// <summary>
    /// Instance of a list manager in the covet scene.
    /// </summary>
    public CostumeListManager listManager;
    /// <summary>
    /// Bool to toggle which view should be active in the covet scene.
    /// </summary>
    public bool isSelectorShown;

    /// <summary>
    /// Both managers are initialized before either view is hidden, so both build their parts on
    /// scene start whichever view is shown.
    /// </summary>
    private void Start()
    {
        // The list manager goes first, and the selector manager second. Both drive the same player
        // model, so the selector's state is the last one applied to the model.
        listManager.Initialize();
        selectorManager.Initialize();

        // isSelectorShown, as set in the scene, picks which view opens first; exactly one view is
        // active afterwards.
        if (isSelectorShown)
        {
            costumePageSelector.SetActive(true);
            costumePageList.SetActive(false);
        }
        else
        {
            costumePageList.SetActive(true);
            costumePageSelector.SetActive(false);
        }
    }

    /// <summary>
    /// Button event on the costume view to switch from player view to item select view, or item select view to player view, depending on which one is active at the time.
    /// </summary>
    public void OnButtonPressed()
    {
        // Both sounds play on every toggle.
        AudioController.instance.PlayButtonClick();
        AudioController.instance.PlayPageSwoosh();

        // Basic switching logic.  Starts toggles the active views to the opposite of what they were on this button press event
        if (isSelectorShown)
        {
            // Turn on the list part
            costumePageList.SetActive(true);
            // Update the selection like normal on the List
            listManager.UpdateSelection(selectorManager.selectedHat, selectorManager.selectedHead, selectorManager.selectedTop, selectorManager.selectedBottom, selectorManager.selectedProp);
            // Turn off the selector part
            costumePageSelector.SetActive(false);
            // Set that the list part is now the current shown item
            isSelectorShown = false;
        }
        else
        {
            // Turn on the selector part
            costumePageSelector.SetActive(true);
            // Update the selection like normal on the Selector
            selectorManager.UpdateSelection(listManager.selectedHat, listManager.selectedHead, listManager.selectedTop, listManager.selectedBottom, listManager.selectedProp);
            // Turn off the list part
            costumePageList.SetActive(false);
            // Set that the selector part is now the current shown item
            isSelectorShown = true;
        }
    }
}
