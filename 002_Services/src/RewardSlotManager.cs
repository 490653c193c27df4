/*
 * Builds and plays the reward reveal for an opened chest across five fixed UI slots. Initialize
 * resets the slots and turns the chest's coin, gift, gem and customization settings into an
 * ordered list of SlotMeta entries, picking customization rarities according to the reveal
 * screen's index. It then starts the SetUpSlots coroutine, which passes each entry to
 * InitializeSlot on a screen position chosen by the entry count. Customization slots may draw a
 * random still-locked costume part, paint job or wheel of the entry's rarity, and takenRewards
 * keeps one opening from drawing the same item twice. OnButtonPressed first skips the reveal, then
 * saves the revealed slots once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class RewardSlotManager : MonoBehaviour
{
    /// <summary>
    /// Seconds SetUpSlots waits after revealing each slot. WaitForSecondsRealtime measures unscaled
    /// time, so a paused or slowed Time.timeScale does not stretch the reveal.
    /// </summary>
    public float interval;
    /// <summary>
    /// One planned slot: what kind of reward it shows and, for customizations, which rarity to draw
    /// from and the percent chance that the slot yields anything.
    /// </summary>
    public class SlotMeta
    {
        /// <summary>
        /// REWARD maps to the chest's free gift, COINS and GEMS to currency, and CUSTOMIZATION to a
        /// drawn cosmetic item. InitializeSlot switches on this value.
        /// </summary>
        public enum Type
        {
            REWARD,
            COINS,
            GEMS,
            CUSTOMIZATION
        }
        /// <summary>
        /// Used for coin, gift and gem slots, which need no rarity or chance. Those fields keep
        /// their defaults.
        /// </summary>
        public SlotMeta(Type type)
        {
            this.type = type;
        }

        /// <summary>
        /// Used for customization slots. chance is a percentage on a 0 to 100 scale. The paid roll
        /// compares it with Random.value * 100, and InitializeSlot compares chance / 100 with
        /// Random.value.
        /// </summary>
        public SlotMeta(Type type, ItemRarity rarity, float chance, int displayChance)
        {
            this.type = type;
            this.rarity = rarity;
            this.chance = chance;
            this.displayChance = displayChance;
        }
        public Type type;
        public ItemRarity rarity;
        public float chance;
        public int displayChance;
    }
    /// <summary>
    /// Becomes true when the player skips or when SetUpSlots finishes. While it is true, SetUpSlots
    /// stops waiting between slots, and OnButtonPressed moves on to saving.
    /// </summary>
    bool hasRevealedAll = false;
    /// <summary>
    /// Set by the saving press so rewards are stored only once per Initialize. Initialize clears it
    /// again.
    /// </summary>
    private bool pressedOnce = false;
    /// <summary>
    /// Five screen positions from left to right. SetUpSlots fills them from the middle outward
    /// depending on how many entries there are, so slot3 is used for every count from one to five.
    /// </summary>
    public RewardSlot slot1;
    public RewardSlot slot2;
    public RewardSlot slot3;
    public RewardSlot slot4;
    public RewardSlot slot5;

    /// <summary>
    /// Shown during the reveal and swapped for buttonDone when SetUpSlots ends. OnButtonPressed
    /// checks buttonDone's active state before it saves.
    /// </summary>
    public GameObject buttonSkip;
    public GameObject buttonDone;



    /// <summary>
    /// Kept from Initialize. Its index chooses the customization path: -1 for paid, 99 for the demo
    /// level, anything else for the normal path. It is also notified when rewards are saved.
    /// </summary>
    private ChestRevealScreen revealScreen;
    private Chest chest;
    /// <summary>
    /// Planned entries in display order: coins, gift, gems, then customizations. SetUpSlots reveals
    /// them in this order.
    /// </summary>
    private List<SlotMeta> slots;
    /// <summary>
    /// Customization items already handed out during the current opening. The Has...BeenTaken
    /// checks read it so a later slot cannot draw the same item. Initialize replaces it with an
    /// empty list.
    /// </summary>
    private List<RewardCustomization.CustomizationRewardMeta> takenRewards;

    public void Initialize(ChestRevealScreen revealScreen, Chest chest)
    {
        // Each slot is cleared before new entries are planned, so nothing from a previous chest
        // stays visible.
        slot1.Reset();
        slot2.Reset();
        slot3.Reset();
        slot4.Reset();
        slot5.Reset();
        // A fresh list for each opening, so items taken in an earlier chest do not limit this one.
        takenRewards = new List<RewardCustomization.CustomizationRewardMeta>();
        this.revealScreen = revealScreen;
        hasRevealedAll = false;
        // The skip button is shown first, and the done button only appears when SetUpSlots
        // completes.
        buttonSkip.gameObject.SetActive(true);
        buttonDone.gameObject.SetActive(false);
        this.chest = chest;
        // Each fixed-currency entry is added only when the chest can award it, so a chest with a
        // zero coin maximum gets no coin slot. The order of these adds sets the left-to-right
        // order on screen.
        slots = new List<SlotMeta>();
        if (chest.maxCoinReward > 0)
        {
            slots.Add(new SlotMeta(SlotMeta.Type.COINS));
        }
        if (chest.shouldShowGift)
        {
            slots.Add(new SlotMeta(SlotMeta.Type.REWARD));
        }
        if (chest.maxGemReward > 0)
        {
            slots.Add(new SlotMeta(SlotMeta.Type.GEMS));
        }
        // One candidate entry per customization reward configured on the chest. The normal path
        // and the demo path pick from these, while the paid path reads chest.customizationsReward
        // directly.
        List<SlotMeta> customizations = new List<SlotMeta>();
        foreach (Chest.CustomizationReward customizationReward in chest.customizationsReward)
        {
            customizations.Add(new SlotMeta(SlotMeta.Type.CUSTOMIZATION, customizationReward.rarity, customizationReward.chance, customizationReward.displayChance));
            print("REWARD: Added a customization reward with rarity - " + customizationReward.rarity.ToString());
        }
        // Index -1 is the paid path: one guaranteed slot at the chest's guaranteed rarity, then
        // up to two rolled slots, as many as the five slots SetUpSlots handles still hold.
        if (revealScreen.index == -1)
        {
            // The guaranteed rarity gets its own slot. InitializeSlot does not roll chance on the
            // paid path, so this slot always tries to draw an item. It stays empty only if nothing
            // of that rarity is left.
            slots.Add(new SlotMeta(SlotMeta.Type.CUSTOMIZATION, chest.guaranteedReward, 1, 1));
            // Stops early once five entries exist. Example: a chest with coins, gift and gems
            // already has three entries, and the guaranteed slot makes four, so only one extra
            // roll is added.
            for (int i = 0; i < 2 && slots.Count < 5; i++)
            {
                // Availability is checked before the roll so that a tier with nothing left to
                // unlock can fall back to another tier. This path needs the chest to list at least
                // three customization rewards.
                bool rarityAvailable0 = IsRarityAvailable(chest.customizationsReward[0].rarity);
                bool rarityAvailable1 = IsRarityAvailable(chest.customizationsReward[1].rarity);
                bool rarityAvailable2 = IsRarityAvailable(chest.customizationsReward[2].rarity);
                // A roll in the 0 to 100 range is matched against the cumulative tier chances.
                // Example with chances 60, 30 and 10: a roll of 72 is not below 60 but is below
                // 90, so tier 1 is chosen. A roll of 95 falls into tier 2.
                float randomChance = UnityEngine.Random.value * 100f;

                // Tier 0 is chosen. If its rarity has nothing left, tier 1 is tried next, then
                // tier 2.
                if (randomChance < chest.customizationsReward[0].chance)
                {

                    if (rarityAvailable0)
                    {
                        slots.Add(new SlotMeta(SlotMeta.Type.CUSTOMIZATION, chest.customizationsReward[0].rarity,
                    chest.customizationsReward[0].chance, chest.customizationsReward[0].displayChance));
                        print("REWARD (PAID): Chose first customization " + chest.customizationsReward[0].rarity.ToString() + " with chance " + randomChance + " / " + chest.customizationsReward[0].chance);
                    }
                    else if (rarityAvailable1)
                    {
                        slots.Add(new SlotMeta(SlotMeta.Type.CUSTOMIZATION, chest.customizationsReward[1].rarity,
                chest.customizationsReward[1].chance, chest.customizationsReward[1].displayChance));
                        print("REWARD (PAID) ANOTHER ATTEMPT: Chose first customization " + chest.customizationsReward[1].rarity.ToString() + " with chance " + randomChance + "%");
                    }
                    else if (rarityAvailable2)
                    {
                        slots.Add(new SlotMeta(SlotMeta.Type.CUSTOMIZATION, chest.customizationsReward[2].rarity,
                        chest.customizationsReward[2].chance, chest.customizationsReward[2].displayChance));
                        print("REWARD (PAID) ANOTHER ATTEMPT: Chose first customization " + chest.customizationsReward[2].rarity.ToString() + " with chance " + randomChance + "%");
                    }
                    else
                    {
                        print("REWARD (PAID): TRIED ALL OPTIONS NO RARITY AVAILABLE");
                    }
                }
                else if (randomChance < chest.customizationsReward[0].chance + chest.customizationsReward[1].chance)
                {

                    if (rarityAvailable1)
                    {
                        slots.Add(new SlotMeta(SlotMeta.Type.CUSTOMIZATION, chest.customizationsReward[1].rarity,
                    chest.customizationsReward[1].chance, chest.customizationsReward[1].displayChance));
                        print("REWARD (PAID): Chose first customization " + chest.customizationsReward[1].rarity.ToString() + " with chance " + randomChance + "%");
                    }
                    else if (rarityAvailable0)
                    {
                        slots.Add(new SlotMeta(SlotMeta.Type.CUSTOMIZATION, chest.customizationsReward[0].rarity,
                    chest.customizationsReward[0].chance, chest.customizationsReward[0].displayChance));
                        print("REWARD (PAID) ANOTHER ATTEMPT: Chose first customization " + chest.customizationsReward[0].rarity.ToString() + " with chance " + randomChance + " / " + chest.customizationsReward[0].chance);
                    }
                    else if (rarityAvailable2)
                    {
                        slots.Add(new SlotMeta(SlotMeta.Type.CUSTOMIZATION, chest.customizationsReward[2].rarity,
                        chest.customizationsReward[2].chance, chest.customizationsReward[2].displayChance));
                        print("REWARD (PAID) ANOTHER ATTEMPT: Chose first customization " + chest.customizationsReward[2].rarity.ToString() + " with chance " + randomChance + "%");
                    }
                    else
                    {
                        print("REWARD (PAID): TRIED ALL OPTIONS NO RARITY AVAILABLE");
                    }
                }
                else if (randomChance < chest.customizationsReward[0].chance + chest.customizationsReward[1].chance + chest.customizationsReward[2].chance)
                {

                    if (rarityAvailable2)
                    {
                        slots.Add(new SlotMeta(SlotMeta.Type.CUSTOMIZATION, chest.customizationsReward[2].rarity,
                    chest.customizationsReward[2].chance, chest.customizationsReward[2].displayChance));
                        print("REWARD (PAID): Chose first customization " + chest.customizationsReward[2].rarity.ToString() + " with chance " + randomChance + "%");
                    }
                    else if (rarityAvailable0)
                    {
                        slots.Add(new SlotMeta(SlotMeta.Type.CUSTOMIZATION, chest.customizationsReward[0].rarity,
                    chest.customizationsReward[0].chance, chest.customizationsReward[0].displayChance));
                        print("REWARD (PAID) ANOTHER ATTEMPT: Chose first customization " + chest.customizationsReward[0].rarity.ToString() + " with chance " + randomChance + " / " + chest.customizationsReward[0].chance);
                    }
                    else if (rarityAvailable1)
                    {
                        slots.Add(new SlotMeta(SlotMeta.Type.CUSTOMIZATION, chest.customizationsReward[1].rarity,
                chest.customizationsReward[1].chance, chest.customizationsReward[1].displayChance));
                        print("REWARD (PAID) ANOTHER ATTEMPT: Chose first customization " + chest.customizationsReward[1].rarity.ToString() + " with chance " + randomChance + "%");
                    }
                    else
                    {
                        print("REWARD (PAID): TRIED ALL OPTIONS NO RARITY AVAILABLE");
                    }
                }
            }
        }
        else if (revealScreen.index == 99)
        {
            slots.Add(customizations[0]);
            slots.Add(customizations[1]);
        }
        else if (customizations.Capacity > 0)
        {
            // Random.Range with int arguments excludes the upper bound, so each configured entry
            // is equally likely. Example: with three entries the result is 0, 1 or 2. The chosen
            // entry's chance is rolled later, in InitializeSlot.
            int random = UnityEngine.Random.Range(0, customizations.ToArray().Length);
            print("REWARD: Random number to pick a random rarity out of the options - " + random + " our of capacity of " + customizations.ToArray().Length);
            slots.Add(customizations[random]);
        }

        // Unity runs the coroutine up to its first yield inside this call, so the first slot is
        // already revealed before Initialize returns.
        StartCoroutine(SetUpSlots());
        pressedOnce = false;
    }

    /// <summary>
    /// Counts demo-level customization slots revealed by this component. InitializeSlot increments
    /// it after the first one, so every later demo slot draws a costume. Initialize does not reset
    /// it.
    /// </summary>
    private int _demoItemCounter;

    /// <summary>
    /// Counts every item of this rarity that is still locked, across costume parts, paint jobs and
    /// wheels, and returns whether the total is above zero. A costume's top counts only when its
    /// torso, shoulder and both forearm sprites exist, and its bottom counts only when its bottom,
    /// thigh, shin and foot exist. The same rules are used by GetPossibleCostumeRewards. Items
    /// already drawn in this opening are not excluded, because takenRewards is not consulted.
    /// </summary>
    public bool IsRarityAvailable(ItemRarity rarity)
    {
        int itemCount = 0;
        int totalCount = 0;
        // Each costume of the rarity can add up to five to the count: hat, head, top, bottom and
        // prop, each counted only while that part is still locked.
        foreach (PlayerCostumeSetting costume in PlayerCustomizations.Instance.costumes)
        {
            if (costume._CostumeRarity == rarity && !GamePreferences.Instance.IsCostumePartUnlocked(costume, ECostumePart.Hat) && costume._Hat != null)
            {
                itemCount++;
            }
            if (costume._CostumeRarity == rarity && !GamePreferences.Instance.IsCostumePartUnlocked(costume, ECostumePart.Head) && costume._Head != null)
            {
                itemCount++;
            }
            if (costume._CostumeRarity == rarity && !GamePreferences.Instance.IsCostumePartUnlocked(costume, ECostumePart.Top) && costume._Torso != null
                && costume._Shoulder != null && costume._ForearmFront != null && costume._ForearmBack != null)
            {
                itemCount++;
            }
            if (costume._CostumeRarity == rarity && !GamePreferences.Instance.IsCostumePartUnlocked(costume, ECostumePart.Bottom) && costume._Bottom != null
                && costume._Thigh != null && costume._Shin != null && costume._Foot != null)
            {
                itemCount++;
            }
            if (costume._CostumeRarity == rarity && !GamePreferences.Instance.IsCostumePartUnlocked(costume, ECostumePart.Prop) && costume._Prop != null)
            {
                itemCount++;
            }
        }
        print(itemCount + " " + rarity.ToString() + " costume pieces are available to be unlocked");
        totalCount += itemCount;
        // itemCount is cleared between categories so that each print shows one category's count,
        // while totalCount keeps the running sum.
        itemCount = 0;
        //VEHICLES
        foreach (VehiclePaintJobs paintJobs in VehicleCustomizations.instance.vehiclePaintJobs)
        {
            foreach (VehiclePaintJobSetting paintSetting in paintJobs.paintJobs)
            {
                if (paintSetting._Rarity == rarity && !GamePreferences.Instance.IsVehiclePaintJobUnlocked(paintSetting._PaintType))
                {
                    itemCount++;
                }
            }
        }
        print(itemCount + " " + rarity.ToString() + " wheel parts are available to be unlocked");
        totalCount += itemCount;
        itemCount = 0;
        // Wheels are counted per vehicle, and only locked wheels of this rarity are included.
        foreach (VehicleWheels vehicleWheels in VehicleCustomizations.instance.vehicleWheels)
        {
            foreach (VehicleWheelSetting wheelSetting in vehicleWheels.wheels)
            {
                if (wheelSetting._Rarity == rarity && !GamePreferences.Instance.IsVehicleWheelUnlocked(wheelSetting._WheelType))
                {
                    itemCount++;
                }
            }
        }
        print(itemCount + " " + rarity.ToString() + " paint jobs are available to be unlocked");
        totalCount += itemCount;
        print(totalCount + " " + rarity.ToString() + " in total are available to be unlocked");
        // Returns true even if only one item of any category is left, which is enough to keep a
        // tier in the paid roll.
        return totalCount > 0;
    }

    /// <summary>
    /// Reveals the planned entries one after another. The yields cause the interval delay between
    /// them, and when hasRevealedAll is already set the yields are skipped so the remaining slots
    /// are revealed at once. A wait that is already running still finishes before the rest are
    /// filled.
    /// </summary>
    private IEnumerator<WaitForSecondsRealtime> SetUpSlots()
    {
        // The number of entries picks a centred layout. Example: three entries fill slot2, slot3
        // and slot4, leaving the outer two empty.
        switch (slots.Count)
        {
            // A single entry goes in the middle slot.
            case 1:
                {
                    InitializeSlot(slots[0], slot3);
                    if (!hasRevealedAll)
                    {
                        yield return new WaitForSecondsRealtime(interval);
                    }
                    break;
                }
            case 2:
                {
                    InitializeSlot(slots[0], slot2);
                    if (!hasRevealedAll)
                    {
                        yield return new WaitForSecondsRealtime(interval);
                    }
                    InitializeSlot(slots[1], slot3);
                    if (!hasRevealedAll)
                    {
                        yield return new WaitForSecondsRealtime(interval);
                    }
                    break;
                }
            case 3:
                {
                    InitializeSlot(slots[0], slot2);
                    if (!hasRevealedAll)
                    {
                        yield return new WaitForSecondsRealtime(interval);
                    }
                    InitializeSlot(slots[1], slot3);
                    if (!hasRevealedAll)
                    {
                        yield return new WaitForSecondsRealtime(interval);
                    }
                    InitializeSlot(slots[2], slot4);
                    if (!hasRevealedAll)
                    {
                        yield return new WaitForSecondsRealtime(interval);
                    }
                    break;
                }
            // Four entries start at the left edge, so slot5 stays empty.
            case 4:
                {
                    InitializeSlot(slots[0], slot1);
                    if (!hasRevealedAll)
                    {
                        yield return new WaitForSecondsRealtime(interval);
                    }
                    InitializeSlot(slots[1], slot2);
                    if (!hasRevealedAll)
                    {
                        yield return new WaitForSecondsRealtime(interval);
                    }
                    InitializeSlot(slots[2], slot3);
                    if (!hasRevealedAll)
                    {
                        yield return new WaitForSecondsRealtime(interval);
                    }
                    InitializeSlot(slots[3], slot4);
                    if (!hasRevealedAll)
                    {
                        yield return new WaitForSecondsRealtime(interval);
                    }
                    break;
                }
            case 5:
                {
                    InitializeSlot(slots[0], slot1);
                    if (!hasRevealedAll)
                    {
                        yield return new WaitForSecondsRealtime(interval);
                    }
                    InitializeSlot(slots[1], slot2);
                    if (!hasRevealedAll)
                    {
                        yield return new WaitForSecondsRealtime(interval);
                    }
                    InitializeSlot(slots[2], slot3);
                    if (!hasRevealedAll)
                    {
                        yield return new WaitForSecondsRealtime(interval);
                    }
                    InitializeSlot(slots[3], slot4);
                    if (!hasRevealedAll)
                    {
                        yield return new WaitForSecondsRealtime(interval);
                    }
                    InitializeSlot(slots[4], slot5);
                    if (!hasRevealedAll)
                    {
                        yield return new WaitForSecondsRealtime(interval);
                    }
                    break;
                }

            // With zero entries, or with more than five, no slot is revealed, but the buttons
            // below are still swapped.
            default:
                break;

        }

        // If the player skipped, any slot animations still playing are cut short. Only slots that
        // were revealed are touched.
        if (hasRevealedAll)
        {
            if (slot1.isRevealed)
            {
                slot1.SkipAnimation();
            }
            if (slot2.isRevealed)
            {
                slot2.SkipAnimation();
            }
            if (slot3.isRevealed)
            {
                slot3.SkipAnimation();
            }
            if (slot4.isRevealed)
            {
                slot4.SkipAnimation();
            }
            if (slot5.isRevealed)
            {
                slot5.SkipAnimation();
            }
        }
        else
        {
            // On a normal finish the flag is set here, so the next press of OnButtonPressed saves
            // rather than skips.
            hasRevealedAll = true;

        }


        // Showing the done button is what allows OnButtonPressed to save. It happens only after
        // every slot has been filled.
        buttonSkip.SetActive(false);
        buttonDone.SetActive(true);

    }

    /// <summary>
    /// The first press while revealing only skips, and later presses wait for Done. After all
    /// slots are revealed, one press saves the rewards. pressedOnce blocks a second save until
    /// Initialize runs again.
    /// </summary>
    public void OnButtonPressed()
    {
        if (!pressedOnce)
        {
            // This only sets the flag that SetUpSlots checks between slots. The coroutine itself
            // does the skipping.
            if (!hasRevealedAll)
            {
                hasRevealedAll = true;
            }
            else if (buttonDone.activeSelf)
            {
                // Set before saving, so a quick repeated press cannot store the rewards twice.
                pressedOnce = true;
                // Only revealed slots are saved. Empty positions, and slots whose customization
                // roll failed, are left out as long as they are not flagged revealed.
                if (slot1.isRevealed)
                {
                    slot1.SaveCollectedReward();
                }
                if (slot2.isRevealed)
                {
                    slot2.SaveCollectedReward();
                }
                if (slot3.isRevealed)
                {
                    slot3.SaveCollectedReward();
                }
                if (slot4.isRevealed)
                {
                    slot4.SaveCollectedReward();
                }
                if (slot5.isRevealed)
                {
                    slot5.SaveCollectedReward();
                }
                AudioController.instance.PlayPurchaseCoins();

                // The reveal screen is told after every slot has been saved.
                revealScreen.OnButtonPressed();
                // In the demo level the manager's GoToMenu coroutine is started by name, and this
                // method does not save to the cloud. Everywhere else the preferences are uploaded
                // after the rewards are stored.
                if (DemoLevelManager.Instance != null)
                {
                    DemoLevelManager.Instance.StartCoroutine("GoToMenu");
                }
                else
                {
                    GamePreferences.Instance.SaveDataToCloud();
                }
            }
        }
    }


    /// <summary>
    /// Fills one screen slot from its planned entry. Currency and gift entries are handed straight
    /// to the slot. Customization entries draw a concrete item, record it in takenRewards, and
    /// reveal it. If no item is drawn, the slot's customization view is cleared instead.
    /// </summary>
    void InitializeSlot(SlotMeta slotMeta, RewardSlot rewardSlot)
    {
        switch (slotMeta.type)
        {
            case SlotMeta.Type.REWARD:
                {
                    rewardSlot.RevealFreeGiftReward(chest);
                    break;
                }
            case SlotMeta.Type.COINS:
                {
                    rewardSlot.RevealCoinReward(chest);
                    break;
                }
            case SlotMeta.Type.GEMS:
                {
                    rewardSlot.RevealGemReward(chest);
                    break;
                }
            case SlotMeta.Type.CUSTOMIZATION:
                {
                    print("REWARD: Initializing customization reward slot");
                    // The paid path skips the chance roll, so every paid customization entry
                    // yields an item while one of its rarity remains.
                    if (revealScreen.index == -1)
                    {
                        RewardCustomization.CustomizationRewardMeta customizationReward = GetCustomizationReward(slotMeta);
                        if (customizationReward != null)
                        {
                            takenRewards.Add(customizationReward);
                            rewardSlot.RevealCustomizationReward(chest, customizationReward);
                            print("REWARD (PAID): Picked reward type " + customizationReward.rewardType.ToString());
                        }
                        else
                        {
                            rewardSlot.ResetCustomizationReward();
                            print("REWARD (PAID): There was no customization reward with rarity for this chest available");
                        }
                    }
                    else
                    {
                        // Random.value lies between 0 and 1 inclusive. It is compared with chance
                        // / 100 further down.
                        float random = UnityEngine.Random.value;
                        if (revealScreen.index == 99) //SPECIAL INDEX OF DEMO LEVEL
                        {
                            // Demo slots ignore the entry's own rarity and chance and always draw
                            // from COMMON items.
                            SlotMeta meta = new SlotMeta(SlotMeta.Type.CUSTOMIZATION, ItemRarity.COMMON, 100, 100);
                            // The first demo customization slot gets a vehicle item, and all later
                            // ones get costume parts.
                            if(_demoItemCounter == 0)
                            {
                                RewardCustomization.CustomizationRewardMeta vehicleReward = GetDemoLevelItems(meta, 0);
                                if (vehicleReward != null)
                                {
                                    takenRewards.Add(vehicleReward);
                                    rewardSlot.RevealCustomizationReward(chest, vehicleReward);
                                }
                                _demoItemCounter++;
                            }
                            else
                            {
                                RewardCustomization.CustomizationRewardMeta costumeReward = GetDemoLevelItems(meta, 1);
                                if (costumeReward != null)
                                {
                                    takenRewards.Add(costumeReward);
                                    rewardSlot.RevealCustomizationReward(chest, costumeReward);
                                }
                            }
                        }
                        else if (random <= slotMeta.chance / 100f)
                        {
                            RewardCustomization.CustomizationRewardMeta customizationReward = GetCustomizationReward(slotMeta);
                            if (customizationReward != null)
                            {
                                takenRewards.Add(customizationReward);
                                rewardSlot.RevealCustomizationReward(chest, customizationReward);
                                print("REWARD: Picked reward type " + customizationReward.rewardType.ToString() + " with a chance of " + random +
                                    " out of " + slotMeta.chance);
                            }
                            else
                            {
                                // The roll passed, but every item of this rarity is either
                                // unlocked or already taken in this opening.
                                rewardSlot.ResetCustomizationReward();
                                print("REWARD: There was no customization reward for this chest available");
                            }
                        }
                        else
                        {
                            // The roll failed, so this slot shows no customization.
                            rewardSlot.ResetCustomizationReward();
                            print("REWARD: random chance did not fall - " + random + " > " + slotMeta.chance);
                        }
                    }
                    break;
                }
        }

    }

    /// <summary>
    /// type 1 draws a costume part. Any other value draws a vehicle item, preferring items for the
    /// Jeep. The draw falls back to any vehicle item of the rarity only when no Jeep item is left.
    /// Returns null when nothing is available.
    /// </summary>
    RewardCustomization.CustomizationRewardMeta GetDemoLevelItems(SlotMeta slotMeta, int type)
    {
        List<RewardCustomization.CustomizationRewardMeta> possibleRewards;
        if (type == 1)
        {
            possibleRewards = GetPossibleCostumeRewards(slotMeta.rarity);
        }
        else
        {
            possibleRewards = GetPossibleVehicleRewards(slotMeta.rarity);
            List<RewardCustomization.CustomizationRewardMeta> jeepRewards = new List<RewardCustomization.CustomizationRewardMeta>();
            foreach (RewardCustomization.CustomizationRewardMeta vehicleReward in possibleRewards)
            {
                if (vehicleReward.vehicleId == EVehicleType.Jeep)
                {
                    jeepRewards.Add(vehicleReward);
                }
            }
            // Jeep items are picked uniformly and returned directly, so the general pick below is
            // reached for vehicles only when the Jeep list is empty.
            if (jeepRewards.ToArray().Length > 0)
            {
                int reward = UnityEngine.Random.Range(0, jeepRewards.ToArray().Length);
                return jeepRewards[reward];
            }
        }
        if (possibleRewards.ToArray().Length > 0)
        {
            int reward = UnityEngine.Random.Range(0, possibleRewards.ToArray().Length);
            print("REWARD: Randomly selecting a reward out of " + possibleRewards.ToArray().Length + " chose: " + reward);
            return possibleRewards[reward];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Costume parts and vehicle items of the rarity go into one pool, and one item is picked
    /// uniformly at random. Each item has the same weight whatever its category. Example: three
    /// costume parts and one wheel give the wheel a one in four chance. Returns null when the pool
    /// is empty.
    /// </summary>
    RewardCustomization.CustomizationRewardMeta GetCustomizationReward(SlotMeta slotMeta)
    {
        List<RewardCustomization.CustomizationRewardMeta> possibleRewards = GetPossibleCostumeRewards(slotMeta.rarity);
        possibleRewards.AddRange(GetPossibleVehicleRewards(slotMeta.rarity));
        if (possibleRewards.ToArray().Length > 0)
        {
            int reward = UnityEngine.Random.Range(0, possibleRewards.ToArray().Length);
            print("REWARD: Randomly selecting a reward out of " + possibleRewards.ToArray().Length + " chose: " + reward);
            return possibleRewards[reward];
        }
        else
        {
            return null;
        }
    }


    /// <summary>
    /// Builds one candidate per locked, fully assembled costume part of the rarity, skipping parts
    /// already taken in this opening. Each costume can add up to five candidates.
    /// </summary>
    List<RewardCustomization.CustomizationRewardMeta> GetPossibleCostumeRewards(ItemRarity rarity)
    {
        List<RewardCustomization.CustomizationRewardMeta> possibleRewards = new List<RewardCustomization.CustomizationRewardMeta>();
        foreach (PlayerCostumeSetting costume in PlayerCustomizations.Instance.costumes)
        {
            if (costume._CostumeRarity == rarity && !GamePreferences.Instance.IsCostumePartUnlocked(costume, ECostumePart.Hat) && costume._Hat != null && !HasRewardBeenTaken(RewardCustomization.CustomizationRewardMeta.RewardType.HAT, costume.CostumeType))
            {
                possibleRewards.Add(new RewardCustomization.CustomizationRewardMeta(RewardCustomization.CustomizationRewardMeta.RewardType.HAT, costume));
            }
            if (costume._CostumeRarity == rarity && !GamePreferences.Instance.IsCostumePartUnlocked(costume, ECostumePart.Head) && costume._Head != null && !HasRewardBeenTaken(RewardCustomization.CustomizationRewardMeta.RewardType.HEAD, costume.CostumeType))
            {
                possibleRewards.Add(new RewardCustomization.CustomizationRewardMeta(RewardCustomization.CustomizationRewardMeta.RewardType.HEAD, costume));
            }
            if (costume._CostumeRarity == rarity && !GamePreferences.Instance.IsCostumePartUnlocked(costume, ECostumePart.Top) && costume._Torso != null
                && costume._Shoulder != null && costume._ForearmFront != null && costume._ForearmBack != null && !HasRewardBeenTaken(RewardCustomization.CustomizationRewardMeta.RewardType.TOP, costume.CostumeType))
            {
                possibleRewards.Add(new RewardCustomization.CustomizationRewardMeta(RewardCustomization.CustomizationRewardMeta.RewardType.TOP, costume));
            }
            if (costume._CostumeRarity == rarity && !GamePreferences.Instance.IsCostumePartUnlocked(costume, ECostumePart.Bottom) && costume._Bottom != null
                && costume._Thigh != null && costume._Shin != null && costume._Foot != null && !HasRewardBeenTaken(RewardCustomization.CustomizationRewardMeta.RewardType.BOTTOM, costume.CostumeType))
            {
                possibleRewards.Add(new RewardCustomization.CustomizationRewardMeta(RewardCustomization.CustomizationRewardMeta.RewardType.BOTTOM, costume));
            }
            if (costume._CostumeRarity == rarity && !GamePreferences.Instance.IsCostumePartUnlocked(costume, ECostumePart.Prop) && costume._Prop != null && !HasRewardBeenTaken(RewardCustomization.CustomizationRewardMeta.RewardType.PROP, costume.CostumeType))
            {
                possibleRewards.Add(new RewardCustomization.CustomizationRewardMeta(RewardCustomization.CustomizationRewardMeta.RewardType.PROP, costume));
            }
        }
        return possibleRewards;
    }

    /// <summary>
    /// Collects locked paint jobs and wheels of the rarity that were not taken in this opening.
    /// Each candidate is tagged with the VehicleType from the VehicleUpgradeManager component on
    /// the same object as its paint job or wheel list.
    /// </summary>
    List<RewardCustomization.CustomizationRewardMeta> GetPossibleVehicleRewards(ItemRarity rarity)
    {
        List<RewardCustomization.CustomizationRewardMeta> possibleRewards = new List<RewardCustomization.CustomizationRewardMeta>();
        foreach (VehiclePaintJobs paintJobs in VehicleCustomizations.instance.vehiclePaintJobs)
        {
            foreach (VehiclePaintJobSetting paintSetting in paintJobs.paintJobs)
            {
                if (paintSetting._Rarity == rarity && !GamePreferences.Instance.IsVehiclePaintJobUnlocked(paintSetting._PaintType) && !HasPaintJobRewardBeenTaken(paintSetting._PaintType))
                {
                    possibleRewards.Add(new RewardCustomization.CustomizationRewardMeta(RewardCustomization.CustomizationRewardMeta.RewardType.PAINT_JOB, paintSetting, paintJobs.GetComponent<VehicleUpgradeManager>().VehicleType));
                }
            }
        }
        foreach (VehicleWheels vehicleWheels in VehicleCustomizations.instance.vehicleWheels)
        {
            foreach (VehicleWheelSetting wheelSetting in vehicleWheels.wheels)
            {
                if (wheelSetting._Rarity == rarity && !GamePreferences.Instance.IsVehicleWheelUnlocked(wheelSetting._WheelType) && !HasWheelRewardBeenTaken(wheelSetting._WheelType))
                {
                    possibleRewards.Add(new RewardCustomization.CustomizationRewardMeta(RewardCustomization.CustomizationRewardMeta.RewardType.WHEEL, wheelSetting, vehicleWheels.GetComponent<VehicleUpgradeManager>().VehicleType));
                }
            }
        }
        return possibleRewards;
    }

    /// <summary>
    /// Matches on paint type alone. If the same paint type appears under more than one vehicle,
    /// taking it once excludes it for all of them.
    /// </summary>
    bool HasPaintJobRewardBeenTaken(EPaintJobType paintType)
    {
        foreach (RewardCustomization.CustomizationRewardMeta meta in takenRewards)
        {
            if (meta.rewardType == RewardCustomization.CustomizationRewardMeta.RewardType.PAINT_JOB)
            {
                if (meta.paintJob._PaintType == paintType)
                {
                    return true;
                }
            }
        }
        return false;
    }



    /// <summary>
    /// Matches on wheel type alone, the same way the paint job check does.
    /// </summary>
    bool HasWheelRewardBeenTaken(EWheelType wheelType)
    {
        foreach (RewardCustomization.CustomizationRewardMeta meta in takenRewards)
        {
            if (meta.rewardType == RewardCustomization.CustomizationRewardMeta.RewardType.WHEEL)
            {
                if (meta.wheel._WheelType == wheelType)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// A costume part counts as taken when takenRewards holds the same part kind for the same
    /// costume type. A hat and a head from one costume are tracked separately.
    /// </summary>
    bool HasRewardBeenTaken(RewardCustomization.CustomizationRewardMeta.RewardType rewardType, ECostumeType costumeType)
    {
        switch (rewardType)
        {
            case RewardCustomization.CustomizationRewardMeta.RewardType.HAT:
                {
                    foreach (RewardCustomization.CustomizationRewardMeta meta in takenRewards)
                    {
                        if (meta.rewardType == rewardType)
                        {
                            if (meta.costume.CostumeType.Equals(costumeType))
                            {
                                return true;
                            }
                        }
                    }
                    return false;
                }
            case RewardCustomization.CustomizationRewardMeta.RewardType.HEAD:
                {
                    foreach (RewardCustomization.CustomizationRewardMeta meta in takenRewards)
                    {
                        if (meta.rewardType == rewardType)
                        {
                            if (meta.costume.CostumeType.Equals(costumeType))
                            {
                                return true;
                            }
                        }
                    }
                    return false;
                }
            case RewardCustomization.CustomizationRewardMeta.RewardType.TOP:
                {
                    foreach (RewardCustomization.CustomizationRewardMeta meta in takenRewards)
                    {
                        if (meta.rewardType == rewardType)
                        {
                            if (meta.costume.CostumeType.Equals(costumeType))
                            {
                                return true;
                            }
                        }
                    }
                    return false;
                }
            case RewardCustomization.CustomizationRewardMeta.RewardType.BOTTOM:
                {
                    foreach (RewardCustomization.CustomizationRewardMeta meta in takenRewards)
                    {
                        if (meta.rewardType == rewardType)
                        {
                            if (meta.costume.CostumeType.Equals(costumeType))
                            {
                                return true;
                            }
                        }
                    }
                    return false;
                }
            case RewardCustomization.CustomizationRewardMeta.RewardType.PROP:
                {
                    foreach (RewardCustomization.CustomizationRewardMeta meta in takenRewards)
                    {
                        if (meta.rewardType == rewardType)
                        {
                            if (meta.costume.CostumeType.Equals(costumeType))
                            {
                                return true;
                            }
                        }
                    }
                    return false;
                }
            // Any other reward type counts as taken, so it is never offered through the costume
            // list. Only the five costume part types are passed here.
            default:
                return true;
        }

    }

    /// <summary>
    /// Resets the free gift's not-loaded hint on all five slots, whether or not a gift is shown in
    /// them.
    /// </summary>
    public void ResetAdToolTips()
    {
        slot1.freeGiftReward.notLoadedHint.Reset();
        slot2.freeGiftReward.notLoadedHint.Reset();
        slot3.freeGiftReward.notLoadedHint.Reset();
        slot4.freeGiftReward.notLoadedHint.Reset();
        slot5.freeGiftReward.notLoadedHint.Reset();
    }
}
