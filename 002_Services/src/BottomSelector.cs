/*
 * Builds the scrolling list of leg-costume items for the customization screen and relays selection
 * between the list, the scroll view and the costume manager. Initialize stores the manager and
 * player, creates one item per costume that has all four leg parts, and passes the item count,
 * starting index and unlocked count to the scroll view. The scroll view calls back through
 * OnItemPressed and OnSelectedIndexChanged. The latter forwards the chosen item to the costume
 * manager. The bottoms array built here is the index space all of these share.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BottomSelector : MonoBehaviour, ItemListScrollView.ScrollEventReciever
{
    public CostumeBottom prefab;
    public Transform itemList;
    public ItemListScrollView itemScroll;
    private CustomizationPlayerController player;

    [HideInInspector] public CostumeManager costumeManager;

    private CostumeBottom[] bottoms;
    private int unlockedNumber;
    /// <summary>
    /// Stays -1 until a press before Initialize records an index, or Initialize falls back to 0.
    /// </summary>
    private int initialSelectedIndex = -1;

    public void Initialize(CostumeManager costumeManager, CustomizationPlayerController player)
    {
        this.costumeManager = costumeManager;
        this.player = player;
        PopulateItems();

        if (initialSelectedIndex == -1)
        {
            initialSelectedIndex = 0;
        }
        itemScroll.Initialize(this, bottoms.Length, initialSelectedIndex, unlockedNumber);
    }

    private void PopulateItems()
    {
        Dictionary<PlayerCostumeSetting, bool> unlockedByCostume = new Dictionary<PlayerCostumeSetting, bool>();

        foreach (var costume in PlayerCustomizations.Instance.costumes)
            unlockedByCostume.Add(costume,
                (GamePreferences.Instance.IsCostumePartUnlocked(costume, ECostumePart.Bottom) || costume._CostumeRarity == ItemRarity.DEFAULT) &&
                costume._Bottom != null &&
                costume._Thigh != null &&
                costume._Shin != null &&
                costume._Foot != null);

        var orderedDictionary = unlockedByCostume.OrderByDescending(item => item.Value);

        var unlockedItems = orderedDictionary.Where(item => item.Value.Equals(true));
        var orderByItemCategoryUnlocked = unlockedItems.OrderBy(item => item.Key._CostumeRarity);
        unlockedNumber = unlockedItems.Count();
        var lockedItems = orderedDictionary.Where(item => item.Value.Equals(false));
        var orderByItemCategoryLocked = lockedItems.OrderBy(item => item.Key._CostumeRarity);

        // Unlocked costumes sorted by rarity are placed ahead of locked ones sorted by rarity, and
        // unlockedNumber counts the first group. Example: a default A, a locked B missing its foot
        // and an unlocked rare C give bottoms A, C and unlockedNumber 2.
        var orderedByValues = orderByItemCategoryUnlocked.Concat(orderByItemCategoryLocked).ToDictionary(item => item.Key, item => item.Value);
        var bottomsList = new List<CostumeBottom>();
        // offset advances only for kept costumes, so item indices stay contiguous and match
        // positions in bottoms even when locked costumes lacking a part are skipped.
        int offset = 0;
        for(int i = 0; i < orderedByValues.Count(); i++)
        {
            PlayerCostumeSetting costume = orderedByValues.ElementAt(i).Key;
            if (costume._Bottom != null &&
                    costume._Thigh != null &&
                    costume._Shin != null &&
                    costume._Foot != null)
            {
                bottomsList.Add(CreateItem(offset, costume));
                offset++;
            }
        }

        bottoms = bottomsList.ToArray();
    }

    private CostumeBottom CreateItem(int index, PlayerCostumeSetting costume)
    {
        var bottom = Instantiate(prefab, itemList).GetComponent<CostumeBottom>();
        bool isSelected = GamePreferences.Instance.GetSelectedCostumePart(ECostumePart.Bottom) == costume.CostumeType;
        bottom.Initialize(index, this, null, costume, costumeManager.GetRarityBack(costume), isSelected);
        return bottom;
    }

    public void UpdateSelected(CostumeBottom bottom)
    {
        for (int i = 0; i < bottoms.Length; i++)
        {
            // Matches by CostumeType rather than by reference and marks only the first hit.
            if (bottoms[i].costume.CostumeType == bottom.costume.CostumeType)
            {
                bottoms[i].SetSelected();
                break;
            }
        }
    }

    public void OnItemPressed(int index)
    {
        // Before Initialize, a press only records the index, which then becomes the scroll view's
        // starting selection; afterwards presses play the swoosh and move the scroll selection.
        if(initialSelectedIndex == -1)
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
        costumeManager.OnCostumeBottomSelected(bottoms[index]);
    }
}
