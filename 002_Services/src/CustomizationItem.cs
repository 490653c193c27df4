using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base of the covet scene's items (costume parts and wheels): the rarity background, the lock and the
/// selection frame.
/// </summary>
public class CustomizationItem : MonoBehaviour
{
    public Image background;
    public GameObject lockIcon;
    public GameObject selectedFrame;

    protected void Initialize(Sprite back)
    {
        background.sprite = back;
    }

    protected void SetItemUnlocked()
    {
        lockIcon.SetActive(false);
    }

    protected void SetItemLocked()
    {
        lockIcon.SetActive(true);
    }

    protected void OnItemSelected()
    {
        selectedFrame.SetActive(true);
    }

    protected void OnItemDeselected()
    {
        selectedFrame.SetActive(false);
    }
}
