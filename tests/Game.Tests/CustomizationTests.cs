/*
 * Builds costume, wheel and roll-cage screens in code and checks how parts are listed, selected,
 * refused when locked and saved. Costume tests share one scene from CostumeScene: a list view and
 * a selector view over the same mannequin, switched by the page, each taking the other's
 * selection. The Item, Player and Selector helpers create the objects the scene would hold;
 * Costume also saves which parts are unlocked. Wheel and roll-cage pages are built on inactive
 * objects and enabled once wired, so their start-up reads the saved state. Results are read back
 * through GamePreferences and the player's sprite renderers.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Costumes (job 14), wheels (job 15) and the roll-cage upgrade (job 16).</summary>
    public class CustomizationTests : GameTest
    {
        /// <summary>
        /// Builds an item whose first child holds the given number of images, then the lock icon
        /// and selected frame as later children; tops and bottoms take four images.
        /// </summary>
        private static T Item<T>(int images = 1) where T : CustomizationItem
        {
            var item = Add<T>();
            GameObject Child() { var child = new GameObject(); child.transform.SetParent(item.transform); return child; }
            var holder = Child(); // child 0 holds the images
            var imageList = Enumerable.Range(0, images).Select(i => holder.AddComponent<Image>()).ToArray();
            item.background = item.gameObject.AddComponent<Image>();
            item.lockIcon = Child();
            item.selectedFrame = Child();
            // Hands the images to the kind of item being built: all of them to a costume part, the
            // first to a prop's image or a wheel's icon.
            if (item is CostumePart part) part.images = imageList;
            if (item is CostumeProp prop) prop.prop = imageList[0];
            if (item is Wheel wheel) wheel.icon = imageList[0];
            return item;
        }

        private static Sprite[] Backs() => Enumerable.Range(0, 6).Select(i => Resources.Load<Sprite>("back" + i)).ToArray();

        private static GamePreferences Prefs => GamePreferences.Instance;

        private static bool Selected(CustomizationItem item) => item.selectedFrame.activeSelf;

        private static CustomizationPlayerController Player()
        {
            var player = Add<CustomizationPlayerController>();
            // Every public field of the player controller gets its own SpriteRenderer, so each
            // body part can be checked apart.
            foreach (var field in typeof(CustomizationPlayerController).GetFields())
                field.SetValue(player, new GameObject(field.Name).AddComponent<SpriteRenderer>());
            return player;
        }

        /// <summary>
        /// Loads the nine body sprites, plus hat and prop when asked, from Resources under the
        /// costume type, then saves the given parts as unlocked.
        /// </summary>
        private static PlayerCostumeSetting Costume(ECostumeType type, ItemRarity rarity, bool hat = true, bool prop = true, params ECostumePart[] unlocked)
        {
            var costume = ScriptableObject.CreateInstance<PlayerCostumeSetting>();
            Set(costume, "_costumeType", type);
            Set(costume, "_costumeRarity", rarity);
            foreach (var part in new[] { "head", "torso", "shoulder", "forearmFront", "forearmBack", "bottom", "thigh", "shin", "foot" }
                .Concat(hat ? new[] { "hat" } : new string[0]).Concat(prop ? new[] { "prop" } : new string[0]))
                Set(costume, "_" + part, Resources.Load<Sprite>(type + "/" + part));
            foreach (var part in unlocked) Prefs.SetCostumePartUnlocked(type, part);
            return costume;
        }

        private static void Audio() => Set(Add<AudioController>(), "_soundSource", new GameObject().AddComponent<AudioSource>());

        /// <summary>
        /// Gives a selector its prefab, item parent and scroll view through private fields.
        /// </summary>
        private static S Selector<S, T>(T prefab) where S : MonoBehaviour where T : CustomizationItem
        {
            var selector = Add<S>();
            var scroll = Add<ItemListScrollView>();
            scroll.content = new GameObject().transform;
            Set(selector, "prefab", prefab);
            Set(selector, "itemList", new GameObject().transform);
            Set(selector, "itemScroll", scroll);
            return selector;
        }

        private CostumePageView _page;
        private CustomizationPlayerController _mannequin;
        private PlayerCostumeSetting _default, _chef, _batman, _pope;

        /// <summary>The covet scene: four costumes (DEFAULT, unlocked COMMON, RARE with only the hat, locked COMMON), both views.</summary>
        private void CostumeScene()
        {
            // Fresh preferences, so only the unlocks written here count.
            NewUserState();
            Audio();
            // DEFAULT has no hat or prop, so it never shows in the hat or prop selector.
            _default = Costume(ECostumeType.DefaultMale, ItemRarity.DEFAULT, false, false, ECostumePart.Head, ECostumePart.Top, ECostumePart.Bottom);
            _chef = Costume(ECostumeType.Chef, ItemRarity.COMMON, true, true, ECostumePart.Hat, ECostumePart.Head, ECostumePart.Prop);
            _batman = Costume(ECostumeType.Batman, ItemRarity.RARE, true, true, ECostumePart.Hat);
            _pope = Costume(ECostumeType.Pope, ItemRarity.COMMON);
            var customizations = Add<PlayerCustomizations>();
            // Listed out of order on purpose; the views must sort them themselves.
            customizations.costumes = new List<PlayerCostumeSetting> { _batman, _pope, _default, _chef };
            customizations.player = Player();
            // Saved selection: the default's head, top and bottom, the chef's hat and no prop
            // (NONE).
            foreach (var part in new[] { ECostumePart.Head, ECostumePart.Top, ECostumePart.Bottom })
                Prefs.SetSelectedCostumePart(ECostumeType.DefaultMale, part);
            Prefs.SetSelectedCostumePart(ECostumeType.Chef, ECostumePart.Hat);
            Prefs.SetSelectedCostumePart(ECostumeType.NONE, ECostumePart.Prop);

            // A separate mannequin for the page previews, apart from the player that commits
            // update.
            _mannequin = Player();
            var row = Add<PlayerCostumeInstance>();
            row.hat = Item<CostumeHat>(); row.head = Item<CostumeHead>(); row.top = Item<CostumeTop>(4);
            row.bottom = Item<CostumeBottom>(4); row.prop = Item<CostumeProp>();
            // Each row holds its five items as children, as the row prefab would.
            foreach (var item in new CustomizationItem[] { row.hat, row.head, row.top, row.bottom, row.prop }) item.transform.SetParent(row.transform);
            row.rarityBacks = Backs();
            var list = Add<CostumeListManager>();
            list.player = _mannequin;
            list.costumePrefab = row.gameObject;
            var manager = Add<CostumeManager>();
            manager.player = _mannequin;
            manager.hatSelector = Selector<HatSelector, CostumeHat>(Item<CostumeHat>());
            manager.headSelector = Selector<HeadSelector, CostumeHead>(Item<CostumeHead>());
            manager.topSelector = Selector<TopSelector, CostumeTop>(Item<CostumeTop>(4));
            manager.bottomSelector = Selector<BottomSelector, CostumeBottom>(Item<CostumeBottom>(4));
            manager.propSelector = Selector<PropSelector, CostumeProp>(Item<CostumeProp>());
            _page = Add<CostumePageView>();
            _page.costumePageList = new GameObject();
            _page.costumePageSelector = new GameObject();
            _page.listManager = list;
            _page.selectorManager = manager;
            // A short run builds both views before the tests read them.
            Run(0.05f);
        }

        /// <summary>
        /// Finds a costume's row through its hat, since every row has a hat item even when the
        /// costume has none.
        /// </summary>
        private PlayerCostumeInstance Row(PlayerCostumeSetting costume) =>
            Get<PlayerCostumeInstance[]>(_page.listManager, "instances").First(row => row.hat.costume == costume);

        private static T[] Items<T>(object selector) => Get<T[]>(selector, "items");

        [Fact]
        public void Costumes_BothViewsBuiltSelectedSwitchedAndCommitted()
        {
            CostumeScene();
            CostumeListManager list = _page.listManager;
            CostumeManager manager = _page.selectorManager;

            // Built: unlocked costumes first, each group by rarity; a selector lists only costumes with its part.
            Assert.Equal(new[] { _default, _chef, _batman, _pope }, Get<PlayerCostumeInstance[]>(list, "instances").Select(row => row.hat.costume));
            Assert.Equal(new[] { _chef, _batman, _pope }, Items<CostumeHat>(manager.hatSelector).Select(hat => hat.costume));
            // The head order follows head unlocks only: default and chef have heads unlocked, so
            // the pope's COMMON head ranks ahead of Batman's RARE one.
            Assert.Equal(new[] { _default, _chef, _pope, _batman }, Items<CostumeHead>(manager.headSelector).Select(head => head.costume));
            // The list view opens first; the selector page starts hidden.
            Assert.False(_page.costumePageSelector.activeSelf);

            // The saved parts are selected in both views; the selector applied its state last.
            Assert.Same(_chef, list.selectedHat.costume);
            Assert.Same(_chef, manager.selectedHat.costume);
            Assert.Same(_default, manager.selectedHead.costume);
            Assert.True(Selected(Row(_chef).hat));

            // List view: select another hat, take it off, a locked part refuses, a prop is taken up.
            Row(_batman).hat.OnButtonPressed();
            Assert.Same(Row(_batman).hat, list.selectedHat);
            Assert.False(Selected(Row(_chef).hat));
            Assert.Same(_batman._Hat, _mannequin.hat.sprite);
            Row(_batman).hat.OnButtonPressed();
            Assert.Null(list.selectedHat);
            Assert.Null(_mannequin.hat.sprite);
            // The pope's head is locked, so the press is refused and the default head stays.
            Row(_pope).head.OnButtonPressed();
            Assert.Same(_default, list.selectedHead.costume);
            Row(_chef).prop.OnButtonPressed();
            Assert.Same(_chef._Prop, _mannequin.prop.sprite);

            // To the selector view: it takes the list's selection (no hat, the chef's prop).
            _page.OnButtonPressed();
            Assert.Null(manager.selectedHat);
            Assert.Same(_chef, manager.selectedProp.costume);

            // Selector view: a press selects, a locked one refuses, a step moves through unlocked items only.
            CostumeHat[] hats = Items<CostumeHat>(manager.hatSelector);
            // Hats are chef, Batman and pope. Pressing the locked pope is refused; stepping
            // forward finds no unlocked hat past Batman, so the step keeps him, and stepping back
            // picks the chef.
            hats[1].OnButtonPressed();
            Assert.Same(hats[1], manager.selectedHat);
            hats[2].OnButtonPressed();
            manager.hatSelector.itemScroll.OnStepPressed(1);
            Assert.Same(hats[1], manager.selectedHat);
            manager.hatSelector.itemScroll.OnStepPressed(-1);
            Assert.Same(hats[0], manager.selectedHat);
            Assert.False(Selected(hats[1]));
            Items<CostumeHead>(manager.headSelector)[1].OnButtonPressed();
            Assert.Same(_chef._Head, _mannequin.head.sprite);

            // Back to the list view, which takes the selector's selection, then commit.
            _page.OnButtonPressed();
            Assert.Same(Row(_chef).hat, list.selectedHat);
            Assert.Same(Row(_chef).head, list.selectedHead);
            // The commit saves the list view's selection; the top stays the default's, so the
            // player shows the default torso between the chef's hat and prop.
            list.CommitChangesOnExit();
            Assert.All(new[] { ECostumePart.Hat, ECostumePart.Head, ECostumePart.Prop }, part => Assert.Equal(ECostumeType.Chef, Prefs.GetSelectedCostumePart(part)));
            var player = PlayerCustomizations.Instance.player;
            Assert.Equal(new[] { _chef._Hat, _default._Torso, _chef._Prop }, new[] { player.hat, player.torso, player.prop }.Select(part => part.sprite));
        }

        [Fact]
        public void SelectorView_CommitWithoutHatOrProp_SavesNone_AndKeepsTheWornParts()
        {
            CostumeScene();
            CostumeManager manager = _page.selectorManager;
            // Deselecting the hat with no item leaves the hat empty; with no prop chosen either,
            // both save as NONE.
            manager.OnCostumeHatDeselected(null);
            Items<CostumeHead>(manager.headSelector)[0].OnButtonPressed(); // pressing the selected head keeps it
            manager.CommitChangesOnExit();
            Assert.Equal(new[] { ECostumeType.NONE, ECostumeType.DefaultMale, ECostumeType.NONE },
                new[] { ECostumePart.Hat, ECostumePart.Head, ECostumePart.Prop }.Select(Prefs.GetSelectedCostumePart));
            // The committed player wears no hat and keeps the default head.
            Assert.Null(PlayerCustomizations.Instance.player.hat.sprite);
            Assert.Same(_default._Head, PlayerCustomizations.Instance.player.head.sprite);
        }

        [Fact]
        public void UpdateEquipment_PutsSkirtAndHandCoveringPropOnTheirOwnRenderers()
        {
            NewUserState();
            var costume = Costume(ECostumeType.Gondolier, ItemRarity.RARE);
            // A skirt bottom and a prop that covers the hand use their own renderers.
            Set(costume, "_isBottomSkirt", true);
            Set(costume, "_shouldPropCoverHand", true);
            var customizations = Add<PlayerCustomizations>();
            customizations.costumes = new List<PlayerCostumeSetting> { costume };
            customizations.player = Player();
            Prefs.SetSelectedCostumePart(ECostumeType.Gondolier, ECostumePart.Bottom);
            Prefs.SetSelectedCostumePart(ECostumeType.Gondolier, ECostumePart.Prop);
            customizations.UpdateEquipment();
            CustomizationPlayerController player = customizations.player;
            // The skirt sprite goes to skirt and the plain bottom renderer is emptied; the thigh
            // stays; the prop draws only on propOverHand.
            Assert.Equal(new[] { null, costume._Bottom, costume._Thigh, null, costume._Prop },
                new[] { player.bottom, player.skirt, player.thigh, player.prop, player.propOverHand }.Select(part => part.sprite));
        }

        /// <summary>
        /// Each wheel setting becomes a wheel the manager can list for this vehicle type.
        /// </summary>
        private static VehicleUpgradeManager Vehicle(EVehicleType type, params VehicleWheelSetting[] wheels)
        {
            var vehicle = Add<VehicleUpgradeManager>();
            Set(vehicle, "_vehicleType", type);
            vehicle.gameObject.AddComponent<VehicleWheels>().wheels = wheels.ToList();
            return vehicle;
        }

        private static VehicleWheelSetting WheelSetting(EWheelType type, ItemRarity rarity)
        {
            var wheel = ScriptableObject.CreateInstance<VehicleWheelSetting>();
            Set(wheel, "_wheelType", type);
            Set(wheel, "_rarity", rarity);
            Set(wheel, "_sprite", Resources.Load<Sprite>(type.ToString()));
            return wheel;
        }

        [Fact]
        public void Wheels_ListedLockedRefusesCommonOpenChoiceSavedPerVehicle()
        {
            NewUserState();
            Audio();
            // Only jeep_wheel_1 is unlocked; the other wheels rely on their rarity.
            Prefs.UnlockVehicleWheel(EWheelType.jeep_wheel_1);
            var vehicle = Vehicle(EVehicleType.Jeep, WheelSetting(EWheelType.default_value, ItemRarity.COMMON),
                WheelSetting(EWheelType.jeep_wheel_1, ItemRarity.RARE), WheelSetting(EWheelType.jeep_wheel_2, ItemRarity.LEGENDARY),
                WheelSetting(EWheelType.jeep_wheel_3, ItemRarity.COMMON));
            var page = new GameObject();
            // Kept inactive while the manager is wired, so its list is built only when the page is
            // enabled.
            page.SetActive(false);
            var manager = page.AddComponent<WheelManager>();
            manager.vehicleSpot = Add<VehicleSpot>();
            manager.vehicleSpot.vehicle = vehicle.gameObject;
            manager.wheelPrefab = Item<Wheel>();
            manager.wheelList = new GameObject().transform;
            manager.rarityBacks = Backs();
            page.SetActive(true);

            Wheel[] Listed() => Enumerable.Range(0, manager.wheelList.childCount).Select(i => manager.wheelList.GetChild(i).GetComponent<Wheel>()).ToArray();
            Wheel[] wheels = Listed();
            // With nothing saved, the first (default) wheel is selected; only the LEGENDARY wheel
            // shows a lock, since COMMON wheels are open without an unlock.
            Assert.Equal(new[] { true, false, false, false }, wheels.Select(Selected));
            Assert.Equal(new[] { false, false, true, false }, wheels.Select(wheel => wheel.lockIcon.activeSelf));
            Assert.False(Prefs.IsVehiclePurchased(EVehicleType.Jeep)); // opening the page writes nothing

            // The locked legendary wheel refuses and the default stays saved; the open COMMON
            // wheel is chosen and saved at once.
            wheels[2].OnButtonPressed();
            Assert.Equal(EWheelType.default_value, Prefs.GetSelectedVehicleWheel(EVehicleType.Jeep));
            wheels[3].OnButtonPressed();
            Assert.Equal(EWheelType.jeep_wheel_3, Prefs.GetSelectedVehicleWheel(EVehicleType.Jeep));
            wheels[1].OnButtonPressed();
            Assert.Equal(new[] { false, true, false, false }, wheels.Select(Selected));
            Assert.Equal(EWheelType.jeep_wheel_1, Prefs.GetSelectedVehicleWheel(EVehicleType.Jeep));
            // The choice is saved per vehicle, so the buggy keeps its default.
            Assert.Equal(EWheelType.default_value, Prefs.GetSelectedVehicleWheel(EVehicleType.Buggy));

            // Opened again, the list is rebuilt and the saved wheel read back.
            page.SetActive(false);
            page.SetActive(true);
            Run(0.05f);
            Assert.Equal(new[] { false, true, false, false }, Listed().Select(Selected));
        }

        private static TextMeshProUGUI Text() => new GameObject().AddComponent<TextMeshProUGUI>();

        [Fact]
        public void Rollcage_ShownBoughtWithCoinsMissingCoinsAndMaxLevel()
        {
            NewUserState();
            Audio();
            Add<CoinCounter>();
            Prefs.CurrentVehicleType = EVehicleType.Jeep;
            // The jeep starts at roll-cage level 3 with 1000 coins.
            Prefs.SetUpgradeLevel(EVehicleType.Jeep, EUpgradeType.Awd, 3);
            Prefs.SetCoins(1000, null);
            var jeep = Vehicle(EVehicleType.Jeep);
            // 26 levels, 0 to 25, whose balance grows by 2.2 per level: level 3 is 16.6, shown as
            // 17, and level 4 is 18.8, shown as +2.
            jeep.awdUpgrades = Enumerable.Range(0, 26).Select(i => new AwdUpgrade { balance = 10 + i * 2.2f }).ToArray();
            // Price is base plus step times level: 100 + 50 * 3 = 250 at level 3 and 300 at level
            // 4.
            Set(jeep, "_baseUpgradePrice", 100);
            Set(jeep, "_upgradePriceStep", 50);
            Add<VehicleManager>().vehicles = new List<VehicleUpgradeManager> { Vehicle(EVehicleType.Buggy), jeep };

            var content = Add<RollcageDialogueContent>();
            content.imageNormal = new GameObject();
            content.imageMax = new GameObject();
            content.levelText = Text(); content.balanceText = Text(); content.balanceIncreaseText = Text(); content.costText = Text();
            content.upgradeButton = new GameObject();
            var buy = content.upgradeButton.AddComponent<Button>().onClick;
            var dialogue = Add<UpgradeDialogue>();
            dialogue.rollcageContent = content;
            dialogue.missingCoins = Add<MissingCoinsDialogue>();
            dialogue.missingCoins.missingCoinsText = Text();
            dialogue.missingCoins.gameObject.SetActive(false);
            var card = Add<RollcageUpgradeCard>();
            card.levelText = Text(); card.costText = Text();
            var upgrades = new GameObject();
            // Inactive until the dialogue and card are wired, so the manager's start-up finds
            // them.
            upgrades.SetActive(false);
            var manager = upgrades.AddComponent<UpgradeManager>();
            manager.upgradeDialogue = dialogue;
            manager.rollcageUpgradeCard = card;
            dialogue.upgradeManager = manager;
            upgrades.SetActive(true);
            // The card shows the saved level when the manager starts.
            Assert.Equal("3", card.levelText.text);

            card.OnButtonPressed();
            Run(0.5f);
            Assert.True(content.gameObject.activeInHierarchy);
            // The top level is 25, one less than the number of entries.
            Assert.Equal("3 / 25", content.levelText.text);
            Assert.Equal("17", content.balanceText.text); // 16.6
            Assert.Equal("+2", content.balanceIncreaseText.text);
            Assert.Equal(250.FormatToString(), content.costText.text);

            buy.Invoke();
            // 1000 less 250 leaves 750; the level rises to 4, and the card shows the next price,
            // 300.
            Assert.Equal(750, Prefs.GetCoins());
            Assert.Equal(4, Prefs.GetUpgradeLevel(EVehicleType.Jeep, EUpgradeType.Awd));
            Assert.Equal("4 / 25", content.levelText.text);
            Assert.Equal("4", card.levelText.text);
            Assert.Equal(300.FormatToString(), card.costText.text);

            Prefs.SetCoins(120, null);
            content.UpdateContent();
            // 120 coins are 180 short of 300, so the missing-coins dialogue opens with that
            // amount, no level is bought and the price turns red.
            buy.Invoke();
            Assert.Equal(4, Prefs.GetUpgradeLevel(EVehicleType.Jeep, EUpgradeType.Awd));
            Assert.True(dialogue.missingCoins.gameObject.activeSelf);
            Assert.Equal(180.FormatToString(), dialogue.missingCoins.missingCoinsText.text);
            Assert.Equal(VariableReferences.redTextColor, content.costText.color);

            Prefs.SetCoins(5000, null);
            // From 24 one more upgrade reaches 25, the top, which hides the button and the
            // increase and shows the max image.
            Prefs.SetUpgradeLevel(EVehicleType.Jeep, EUpgradeType.Awd, 24);
            content.UpdateContent();
            buy.Invoke();
            Assert.Equal(25, Prefs.GetUpgradeLevel(EVehicleType.Jeep, EUpgradeType.Awd));
            Assert.False(content.upgradeButton.activeSelf);
            Assert.True(content.imageMax.activeSelf);
            Assert.False(content.balanceIncreaseText.gameObject.activeSelf);
        }
    }
}
