using System.Linq;
using UnityEngine;

/// <summary>
/// Shared part of the hat, head, top and prop selectors, as BottomSelector is for bottoms: builds one
/// item per costume that has the part, unlocked items first and each group by rarity, and passes the
/// scroll view the item count, the start index and how many are unlocked.
/// </summary>
public abstract class CostumeSelector<T> : MonoBehaviour, ItemListScrollView.ScrollEventReciever where T : CustomizationItem
{
    public T prefab;
    public Transform itemList;
    public ItemListScrollView itemScroll;

    [HideInInspector] public CostumeManager costumeManager;

    private T[] items;
    private PlayerCostumeSetting[] costumes;
    private int unlockedNumber;
    private int initialSelectedIndex = -1;

    protected abstract ECostumePart Part { get; }
    protected abstract bool HasPart(PlayerCostumeSetting costume);
    protected abstract void InitializeItem(T item, int index, PlayerCostumeSetting costume, Sprite back, bool isSelected);
    protected abstract void ReportSelected(T item);

    public void Initialize(CostumeManager costumeManager, CustomizationPlayerController player)
    {
        this.costumeManager = costumeManager;
        PopulateItems();

        // If no item selected during the build set an index, scrolling starts at the first item.
        if (initialSelectedIndex == -1)
        {
            initialSelectedIndex = 0;
        }
        itemScroll.Initialize(this, items.Length, initialSelectedIndex, unlockedNumber);
    }

    private void PopulateItems()
    {
        var withPart = PlayerCustomizations.Instance.costumes.Where(HasPart).ToList();
        var unlocked = withPart.Where(IsUnlocked).OrderBy(costume => costume._CostumeRarity).ToList();
        var locked = withPart.Where(costume => !IsUnlocked(costume)).OrderBy(costume => costume._CostumeRarity);
        unlockedNumber = unlocked.Count;
        costumes = unlocked.Concat(locked).ToArray();

        items = new T[costumes.Length];
        for (int i = 0; i < costumes.Length; i++)
        {
            items[i] = Instantiate(prefab, itemList);
            bool isSelected = GamePreferences.Instance.GetSelectedCostumePart(Part) == costumes[i].CostumeType;
            InitializeItem(items[i], i, costumes[i], costumeManager.GetRarityBack(costumes[i]), isSelected);
        }
    }

    private bool IsUnlocked(PlayerCostumeSetting costume)
    {
        return costume._CostumeRarity == ItemRarity.DEFAULT || GamePreferences.Instance.IsCostumePartUnlocked(costume, Part);
    }

    /// <summary>
    /// The item of this selector with the same costume type (the given costume may come from the other view).
    /// </summary>
    protected T FindSameType(PlayerCostumeSetting costume)
    {
        for (int i = 0; i < costumes.Length; i++)
        {
            if (costumes[i].CostumeType == costume.CostumeType)
            {
                return items[i];
            }
        }
        return null;
    }

    public void OnItemPressed(int index)
    {
        // A press arriving before the first Initialize call only records the start index.
        if (initialSelectedIndex == -1)
        {
            initialSelectedIndex = index;
        }
        else
        {
            AudioController.instance.PlayPageSwoosh();
            itemScroll.SetSelectedIndex(index);
        }
    }

    public void OnSelectedIndexChanged(int index)
    {
        AudioController.instance.PlayPageSwoosh();
        ReportSelected(items[index]);
    }
}
