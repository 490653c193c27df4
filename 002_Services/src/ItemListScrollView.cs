using UnityEngine;

/// <summary>
/// The horizontal item list of a costume selector: keeps the selected index, moves the content so the
/// selected item is in the middle, and tells its receiver when the player steps to another item. Only
/// the first unlockedCount items (the unlocked ones, which the selectors build first) can be stepped to.
/// </summary>
public class ItemListScrollView : MonoBehaviour
{
    public interface ScrollEventReciever
    {
        void OnItemPressed(int index);
        void OnSelectedIndexChanged(int index);
    }

    public Transform content;
    public float itemWidth;

    private ScrollEventReciever receiver;
    private int unlockedCount;
    private int selectedIndex;

    public void Initialize(ScrollEventReciever receiver, int itemCount, int initialSelectedIndex, int unlockedCount)
    {
        this.receiver = receiver;
        this.unlockedCount = unlockedCount;
        SetSelectedIndex(initialSelectedIndex);
    }

    /// <summary>
    /// Scrolls to the item; the receiver is not told, as it asked for the index itself.
    /// </summary>
    public void SetSelectedIndex(int index)
    {
        selectedIndex = index;
        content.localPosition = new Vector3(-selectedIndex * itemWidth, content.localPosition.y, content.localPosition.z);
    }

    /// <summary>
    /// Arrow buttons (step -1 or 1): moves to the neighbouring unlocked item and tells the receiver.
    /// </summary>
    public void OnStepPressed(int step)
    {
        int index = selectedIndex + step;
        if (index >= 0 && index < unlockedCount)
        {
            SetSelectedIndex(index);
            receiver.OnSelectedIndexChanged(index);
        }
    }
}
