/*
 * Builds the chest screens in code and drives the ticket-chest, reveal, free/VIP-chest and
 * double-ticket flows end to end. Each test starts from the constructor's offline services and
 * audio, with a reveal screen of five reward slots. Chest tests then call BuildChestScreen, which
 * wires five shop chests, five saved slots and the shared dialogue. Reflection helpers such as
 * Wire, Set and Get fill the scene references and read private state. Time advances only through
 * Run and RunUntil, so timers, reveal intervals and saved time stamps are checked at known
 * offsets. Saved slot state is read back through GamePreferences after each step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Analytics.Tracker;
using Services.Cruid;
using Services.NetworkLayer;
using Services.NotificationService;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using State = Chest.ChestMeta.State;

namespace Game.Tests
{
    /// <summary>Ticket chests (10), chest reveal and rewards (11), free and VIP chests (12), double tickets (13).</summary>
    public class ChestTests : GameTest
    {
        /// <summary>
        /// Fresh user state per test, used later to switch VIP on mid-test.
        /// </summary>
        private readonly UserState _user;
        private ChestManager _manager;
        private PurchasedChestManager _slots;
        private ChestDialogue _dialogue;
        private ChestRevealScreen _reveal;

        /// <summary>
        /// Every test gets the same base: audio with both sources, offline network, saving and
        /// notification services bound to the user, ads, coin and ticket counters, analytics with
        /// an empty event list, and the reveal screen with five wired reward slots.
        /// </summary>
        public ChestTests()
        {
            _user = NewUserState();
            var audio = Add<AudioController>();
            SetAll(audio, ("_soundSource", audio.gameObject.AddComponent<AudioSource>()), ("_musicSource", audio.gameObject.AddComponent<AudioSource>()));
            // Offline: the cloud saves stay asked and nothing leaves the machine.
            var net = Add<NetworkService>();
            net.enabled = false;
            Set(net, "_connected", false);
            Add<CruidService>().Initialize(_user, net);
            Add<LocalNotificationService>().Initialize(_user);
            Add<AdManager>();
            Add<CoinCounter>();
            Add<TicketCounter>();
            // Cleared so that Logged only sees events raised by this test.
            Amplitude.Instance.Events.Clear();
            AnalyticsTracker.Initialize();
            _dialogue = Wire(Add<ChestDialogue>());
            // The Animator is added with the GameObject so the reveal screen can run its show and
            // hide animations.
            _reveal = new GameObject("reveal", typeof(Animator)).AddComponent<ChestRevealScreen>();
            _reveal.chestIcon = Add<Image>();
            _reveal.slotManager = Wire(Add<RewardSlotManager>());
            // One second between slot reveals; the reveal test's Run(0.5f) and Run(0.6f) straddle
            // this interval.
            _reveal.slotManager.interval = 1f;
            // The slot fields are named slot1 to slot5, so they are set by name.
            for (int i = 1; i <= 5; i++) Set(_reveal.slotManager, "slot" + i, Wire(Add<RewardSlot>()));
        }

        /// <summary>
        /// Empty customization list, so chests roll no items unless a test sets them.
        /// </summary>
        private static readonly Chest.CustomizationReward[] None = new Chest.CustomizationReward[0];
        /// <summary>
        /// Field types that Wire creates when they are null; any other field is left for the test
        /// to set.
        /// </summary>
        private static readonly Type[] Views = { typeof(GameObject), typeof(TextMeshProUGUI), typeof(Image), typeof(Animator), typeof(Slider), typeof(TooltipHint),
            typeof(RewardFreeGift), typeof(RewardCustomization), typeof(ChestDialogueCustomizations), typeof(MissingGemsDialogue), typeof(VipDialog) };

        /// <summary>Fills empty view references with new children, as the scene would (plain objects start hidden).</summary>
        private static T Wire<T>(T c) where T : Component
        {
            // Walks from the concrete type up through base classes while they still belong to the
            // game assembly, so fields declared on game base classes are filled but Unity's own
            // base types are skipped. DeclaredOnly stops a field from being visited twice.
            for (var t = c.GetType(); t.Assembly == typeof(Chest).Assembly; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Views.Contains(f.FieldType) && f.GetValue(c) == null)
                    {
                        // GameObject fields get an inactive child, as a hidden panel would be;
                        // component fields get an active child so their own behaviour runs.
                        var go = Child(c.gameObject, f.Name, f.FieldType != typeof(GameObject));
                        // New components are wired in turn, so nested views such as a
                        // TooltipHint's hint object exist too.
                        f.SetValue(c, f.FieldType == typeof(GameObject) ? go : Wire(go.AddComponent(f.FieldType)));
                    }
            return c;
        }

        /// <summary>
        /// The types are added when the object is created, before it is hidden and parented.
        /// </summary>
        private static GameObject Child(GameObject parent, string name, bool active, params Type[] types)
        {
            var go = new GameObject(name, types);
            go.SetActive(active);
            go.transform.SetParent(parent.transform);
            return go;
        }

        private static void SetAll(object target, params (string Field, object Value)[] values) => Array.ForEach(values, v => Set(target, v.Field, v.Value));
        private static bool Logged(string name) => Amplitude.Instance.Events.Any(e => e.Name == name);
        /// <summary>
        /// A hint counts as shown when its private _hint object is active.
        /// </summary>
        private static bool Shown(TooltipHint hint) => Get<GameObject>(hint, "_hint").activeSelf;
        /// <summary>
        /// Reads the slot state saved for a 1-based slot index, which is what the tests check
        /// instead of the view alone.
        /// </summary>
        private static State Saved(int index) => GamePreferences.Instance.GetChestSlotMeta(index).state;
        /// <summary>
        /// Writes a slot before BuildChestScreen so the screen restores it; the type defaults to
        /// wooden.
        /// </summary>
        private static void Save(int index, State state, DateTime stamp, Chest.Type type = Chest.Type.chest_wooden) =>
            GamePreferences.Instance.SetChestSlot(index, new Chest.ChestMeta { state = state, type = type, timeStamp = stamp });

        /// <summary>A slot: purchased and opened views in hidden containers, the unlocked view hidden.</summary>
        private static PurchasedChest NewSlot()
        {
            // The purchased view sits inside a hidden container and the opened view inside one
            // with a CanvasGroup; Active checks those containers, not the views, for these two
            // states.
            var slot = Add<PurchasedChest>();
            slot.purchasedState = Wire(Child(Child(slot.gameObject, "purchased", false), "view", true).AddComponent<ChestPurchasedState>());
            slot.unlockedState = Wire(Child(slot.gameObject, "unlocked", false, typeof(Image)).AddComponent<ChestUnlockedState>());
            var opened = Child(slot.gameObject, "opened", false, typeof(RectTransform), typeof(CanvasGroup));
            Set(slot, "openedState", Wire(Child(opened, "view", true, typeof(Image)).AddComponent<ChestOpenedState>()));
            return slot;
        }

        /// <summary>Five ticket chests (wooden 10 tickets ... diamond 50, open now 40 gems), five slots, the dialogue.</summary>
        private void BuildChestScreen()
        {
            // Slot manager first, so each chest slot can be set on it before the chests are made.
            _slots = Add<PurchasedChestManager>();
            (_slots.chestDialogue, _slots.missingGems, _slots.chestRevealScreen) = (_dialogue, Wire(Add<MissingGemsDialogue>()), _reveal);
            _manager = Add<ChestManager>();
            for (int i = 1; i <= 5; i++)
            {
                Set(_slots, "chest" + i, NewSlot());
                // Chest i gets Type value i - 1, so chest1 is wooden and chest2 bronze, and costs
                // 10 * i tickets: 10, 20, 30, 40, 50.
                var chest = Wire(Add<Chest>("chest" + i));
                chest.gameObject.AddComponent<Image>();
                (chest.type, chest.cost, chest.openNowCostGems) = ((Chest.Type)(i - 1), 10 * i, 40);
                (chest.minCoinReward, chest.maxCoinReward, chest.minGemReward, chest.maxGemReward) = (40, 60, 5, 5);
                (chest.minFreeGiftCoins, chest.maxFreeGiftCoins, chest.shouldShowGift) = (7, 7, true);
                chest.customizationsReward = None;
                Set(_manager, "chest" + i, chest);
            }
            (_manager.chestDialogue, _manager.purchasedManager) = (_dialogue, _slots);
            (_dialogue.manager, _dialogue.purchasedManager) = (_manager, _slots);
            // Lets the managers start and read the saved slots before a test acts.
            Run(0.1f);
        }

        /// <summary>
        /// UNLOCKING is the unlocked view itself; PURCHASED and OPENED are judged by the container
        /// above their view, as NewSlot builds them.
        /// </summary>
        private static bool Active(PurchasedChest slot, State state) => state == State.UNLOCKING
            ? slot.unlockedState.gameObject.activeSelf
            : (state == State.PURCHASED ? slot.purchasedState : (Component)Get<ChestOpenedState>(slot, "openedState")).transform.parent.gameObject.activeSelf;

        [Fact]
        public void TicketChest_BoughtUnlockedCountedDownAndOpenedWithGems()
        {
            // 25 tickets buy the 20-ticket bronze chest and leave 5; 100 gems pay the open-now
            // price later.
            GamePreferences.Instance.SetTickets(25);
            GamePreferences.Instance.SetGems(100, null);
            BuildChestScreen();
            var slot = _slots.chest1;

            // Pressing the chest opens the shared dialogue; OnPurchaseChest then spends the
            // tickets and fills the first free slot.
            _manager.chest2.OnButtonPressed();
            _dialogue.OnPurchaseChest();
            Assert.Equal(5, GamePreferences.Instance.GetTickets());
            Assert.True(Logged("chests_ticketchest_purchased"));
            Assert.Equal(Chest.Type.chest_bronze, slot.Type);
            Assert.Equal(State.PURCHASED, Saved(1));

            slot.purchasedState.OnButtonPressed();
            // Unlocking starts the countdown; Run lets the view switch and the timer text update.
            _dialogue.OnUnlockChest();
            Run(1.2f);
            Assert.Equal(State.UNLOCKING, Saved(1));
            Assert.True(Active(slot, State.UNLOCKING) && !Active(slot, State.PURCHASED));
            // The bronze countdown starts just under two hours.
            Assert.StartsWith("01:59:", slot.unlockedState.timeText.text);
            // The full open-now cost, 40, before any time has passed.
            Assert.Equal(40, _manager.chest2.instantOpenCost);

            // An hour of the two passes (the saved start moves back); the refresher re-reads the slots.
            var meta = GamePreferences.Instance.GetChestSlotMeta(1);
            // Moving the saved start back by an hour stands for an hour going by without waiting
            // in real time.
            meta.timeStamp = meta.timeStamp.AddHours(-1);
            GamePreferences.Instance.SetChestSlot(1, meta);
            var refresher = Add<ChestScreenRefresher>();
            (refresher.Chests, refresher.ChestManagers) = (new Chest[0], new[] { _manager });
            refresher.UpdateScreen();
            Run(1.2f);
            Assert.StartsWith("00:59:", slot.unlockedState.timeText.text);
            // Half the time left halves the price: 40 becomes 20.
            Assert.Equal("20", slot.unlockedState.openNowCostText.text);

            slot.unlockedState.OnButtonPressed();
            _dialogue.OnOpenNowChest();
            // 100 gems less the 20-gem price leaves 80, and the slot turns to OPENED at once.
            Assert.Equal(80, GamePreferences.Instance.GetGems());
            Assert.Equal(State.OPENED, Saved(1));
            Assert.True(Active(slot, State.OPENED) && !Active(slot, State.UNLOCKING));
        }

        [Fact]
        public void Reveal_OnePerIntervalSkipDoneBankedOnceAndSlotEmptied()
        {
            // A single common costume with only a hat, so a COMMON roll can grant just the chef's
            // hat.
            var chef = ScriptableObject.CreateInstance<PlayerCostumeSetting>();
            SetAll(chef, ("_costumeType", ECostumeType.Chef), ("_costumeRarity", ItemRarity.COMMON), ("_hat", Resources.Load<Sprite>("hat")));
            Add<PlayerCustomizations>().costumes = new List<PlayerCostumeSetting> { chef };
            var vehicles = Add<VehicleCustomizations>();
            (vehicles.vehiclePaintJobs, vehicles.vehicleWheels) = (new List<VehiclePaintJobs>(), new List<VehicleWheels>());
            // Slot 1 starts opened, so pressing its opened view starts the reveal for the wooden
            // chest1.
            Save(1, State.OPENED, DateTime.UtcNow);
            BuildChestScreen();
            // Of the chest's two entries, the seed picks the last one, the common one.
            _manager.chest1.customizationsReward = new[] { ItemRarity.RARE, ItemRarity.COMMON }.Select(r => new Chest.CustomizationReward { rarity = r, chance = 100 }).ToArray();
            var m = _reveal.slotManager;
            // A fixed seed makes the item roll and the coin roll repeat on every run.
            UnityEngine.Random.InitState(0);
            Get<ChestOpenedState>(_slots.chest1, "openedState").OnButtonPressed();

            // Coins, the free gift, gems and the chef's hat: slots 1 to 4, one per interval.
            Assert.True(RunUntil(() => m.slot1.isRevealed));
            Run(0.5f);
            Assert.False(m.slot2.isRevealed);
            Run(0.6f);
            Assert.True(m.slot2.isRevealed && !m.slot3.isRevealed);
            // A second Skip before the rest is revealed saves nothing yet.
            m.OnButtonPressed();
            m.OnButtonPressed();
            // After Skip the remaining slots appear within the interval, and the Done button
            // replaces Skip.
            Assert.True(RunUntil(() => m.buttonDone.activeSelf, 1.1f));
            // Four rewards, so slot5 stays hidden.
            Assert.True(m.slot4.isRevealed && !m.slot5.isRevealed && !m.buttonSkip.activeSelf);
            Assert.Equal("hat", Get<Image>(Get<RewardCustomization>(m.slot4, "customizationReward"), "icon").sprite.name);

            // Watching the gift video adds its 7 coins to the reward and logs both the opened and
            // the watched events.
            m.slot2.freeGiftReward.OnWatchVideoPressed();
            Run(0.1f);
            Assert.True(Logged("rewardedvideo_chests_freegift_opened") && Logged("rewardedvideo_chests_freegift_watched"));
            // The first press is Done, which banks the rewards; the second checks that a further
            // press banks nothing more.
            m.OnButtonPressed();
            m.OnButtonPressed();

            int coins = int.Parse(Get<TextMeshProUGUI>(m.slot1, "coinsText").text);
            Assert.InRange(coins, 40, 60);
            // The rolled coins plus the 7 gift coins, counted once only.
            Assert.Equal(coins + 7, GamePreferences.Instance.GetCoins());
            // Gems started at zero here, so 5 is exactly the chest's gem reward.
            Assert.Equal(5, GamePreferences.Instance.GetGems());
            Assert.True(GamePreferences.Instance.IsCostumePartUnlocked(chef, ECostumePart.Hat));
            // The gems event names the chest source in its reason.
            Assert.Contains(Amplitude.Instance.Events, e => e.Name == "economics_gems_gained" && (string)e.Properties["reason"] == "ticket_chest_wooden_chest");
            // Claiming from slot 1 frees the slot for a new purchase.
            Assert.Equal(State.EMPTY, Saved(1));
            // After the close animation the reveal screen is hidden.
            Run(0.6f);
            Assert.False(_reveal.gameObject.activeSelf);
        }

        [Theory]
        [InlineData(0)]
        [InlineData(1)]
        [InlineData(2)]
        public void Reveal_BanksTheOnlyLockedPropPaintJobOrWheel(int locked)
        {
            var pope = ScriptableObject.CreateInstance<PlayerCostumeSetting>();
            SetAll(pope, ("_costumeType", ECostumeType.Pope), ("_costumeRarity", ItemRarity.RARE), ("_prop", Resources.Load<Sprite>("prop")));
            Add<PlayerCustomizations>().costumes = new List<PlayerCostumeSetting> { pope };
            // One rare paint job and one rare wheel on the same vehicle, so with the prop there
            // are three rare candidates.
            var (paint, wheel) = (ScriptableObject.CreateInstance<VehiclePaintJobSetting>(), ScriptableObject.CreateInstance<VehicleWheelSetting>());
            SetAll(paint, ("_rarity", ItemRarity.RARE), ("_paintType", EPaintJobType.btr_black));
            SetAll(wheel, ("_rarity", ItemRarity.RARE), ("_wheelType", EWheelType.jeep_wheel_2));
            var jeep = Add<VehicleUpgradeManager>();
            jeep.gameObject.AddComponent<VehiclePaintJobs>().paintJobs = new List<VehiclePaintJobSetting> { paint };
            jeep.gameObject.AddComponent<VehicleWheels>().wheels = new List<VehicleWheelSetting> { wheel };
            var vehicles = Add<VehicleCustomizations>();
            (vehicles.vehiclePaintJobs, vehicles.vehicleWheels) = (new List<VehiclePaintJobs> { jeep.GetComponent<VehiclePaintJobs>() }, new List<VehicleWheels> { jeep.GetComponent<VehicleWheels>() });
            var prefs = GamePreferences.Instance;
            // Every item but the chosen one is unlocked first, leaving exactly one item a RARE
            // roll can grant.
            if (locked != 0) prefs.SetCostumePartUnlocked(ECostumeType.Pope, ECostumePart.Prop);
            if (locked != 1) prefs.UnlockVehiclePaintJob(EPaintJobType.btr_black);
            if (locked != 2) prefs.UnlockVehicleWheel(EWheelType.jeep_wheel_2);

            var rare = new[] { new Chest.CustomizationReward { rarity = ItemRarity.RARE, chance = 100 } };
            // Index 4 is the fourth slot's index; the chest has no coins and no gift, only the
            // RARE roll.
            ClaimAndClose(() => _reveal.ShowScreen(new Chest { customizationsReward = rare }, 4));
            Assert.True(_reveal.slotManager.slot3.isRevealed);
            // All three unlocked afterwards shows the one locked item was granted and saved,
            // whichever it was.
            Assert.True(prefs.IsCostumePartUnlocked(pope, ECostumePart.Prop) && prefs.IsVehiclePaintJobUnlocked(EPaintJobType.btr_black) && prefs.IsVehicleWheelUnlocked(EWheelType.jeep_wheel_2));
        }

        [Fact]
        public void Reveal_PaidChestRollsOnlyAsManySlotsAsTheScreenHolds()
        {
            var chef = ScriptableObject.CreateInstance<PlayerCostumeSetting>();
            SetAll(chef, ("_costumeType", ECostumeType.Chef), ("_costumeRarity", ItemRarity.COMMON), ("_hat", Resources.Load<Sprite>("hat")), ("_prop", Resources.Load<Sprite>("prop")));
            Add<PlayerCustomizations>().costumes = new List<PlayerCostumeSetting> { chef };
            var vehicles = Add<VehicleCustomizations>();
            (vehicles.vehiclePaintJobs, vehicles.vehicleWheels) = (new List<VehiclePaintJobs>(), new List<VehicleWheels>());
            // Only COMMON has a chance (100), so any roll lands on COMMON.
            var rolls = new[] { ItemRarity.COMMON, ItemRarity.RARE, ItemRarity.LEGENDARY }.Select(r => new Chest.CustomizationReward { rarity = r, chance = r == ItemRarity.COMMON ? 100 : 0 }).ToArray();
            // The guaranteed COMMON item and one COMMON roll each grant one chef part, so both the
            // hat and the prop end up unlocked.
            var paid = new Chest { maxCoinReward = 10, minFreeGiftCoins = 7, maxFreeGiftCoins = 7, shouldShowGift = true, maxGemReward = 5, guaranteedReward = ItemRarity.COMMON, customizationsReward = rolls };

            // Coins, gift, gems, the guaranteed item and one roll: the five slots.
            ClaimAndClose(() => _reveal.ShowScreen(paid, -1));
            var m = _reveal.slotManager;
            // Five rewards fill all five slots, with no roll left over for a sixth.
            Assert.True(new[] { m.slot1, m.slot2, m.slot3, m.slot4, m.slot5 }.All(slot => slot.isRevealed));
            Assert.True(GamePreferences.Instance.IsCostumePartUnlocked(chef, ECostumePart.Hat) && GamePreferences.Instance.IsCostumePartUnlocked(chef, ECostumePart.Prop));
        }

        /// <summary>
        /// Added on an inactive object so Awake and OnEnable wait until the test has set the
        /// fields.
        /// </summary>
        private static T Hidden<T>() where T : Component
        {
            var go = new GameObject(typeof(T).Name);
            go.SetActive(false);
            return Wire(go.AddComponent<T>());
        }

        /// <summary>
        /// Makes a shop chest with a 20-hour timer, 10 coins and no items, then activates it so it
        /// reads the saved timer.
        /// </summary>
        private T Shop<T>() where T : Component
        {
            var chest = Hidden<T>();
            // The fields are set by name: the reveal screen, the shared dialogue, the timer hours,
            // the coin reward and an empty item list.
            SetAll(chest, ("chestRevealScreen", _reveal), ("chestDialog", _dialogue), ("hours", 20), ("maxCoinReward", 10), ("customizationsRewards", None));
            chest.gameObject.SetActive(true);
            return chest;
        }

        /// <summary>
        /// Runs a claim, waits until the reveal has finished animating and shows Done, then presses
        /// Done and waits for the close; any claim check can run inside the callback.
        /// </summary>
        private void ClaimAndClose(Action claim)
        {
            claim();
            Assert.True(RunUntil(() => !_reveal.isAnimating && _reveal.slotManager.buttonDone.activeSelf));
            _reveal.slotManager.OnButtonPressed();
            Run(0.6f);
        }

        [Fact]
        public void FreeAndVipChests_CountDownPreviewAndClaim()
        {
            var free = Shop<DailyChest>();
            var vip = Shop<VipChest>();
            // Claimed an hour ago, so 19 of the 20 hours remain and the timer reads just under 19.
            GamePreferences.Instance.UserFreeChestTime = DateTime.UtcNow.AddHours(-1);
            Run(0.3f);
            Assert.True(free.unavailableChest.activeSelf && !free.availableChest.activeSelf);
            Assert.StartsWith("18:59:", free.timerText.text);
            // The VIP chest stays unavailable while the user is not VIP.
            Assert.True(vip.unavailableChest.activeSelf);
            // A preview without coins hides the coin panel; the next one with coins shows it again.
            free.maxCoinReward = 0;
            free.OnUnavailableChestPressed();
            Run(0.1f);
            // The preview dialogue shows the same countdown as the chest.
            Assert.StartsWith("18:59:", _dialogue.timeText.text);
            Assert.False(_dialogue.coinRewards.activeSelf);
            free.maxCoinReward = 10;
            vip.OnUnavailableChestPressed();
            // For a non-VIP user the VIP preview shows the unavailable text instead of a time.
            Assert.Equal(LocalizationService.Instance.GetTextByKey("chest_unavailable"), _dialogue.timeText.text);
            Assert.True(_dialogue.coinRewards.activeSelf);

            // 21 hours passes the 20-hour timer, and VIP makes the VIP chest claimable too.
            GamePreferences.Instance.UserFreeChestTime = DateTime.UtcNow.AddHours(-21);
            _user.DirectUpdateVip(true);
            Run(0.3f);
            Assert.True(free.availableChest.activeSelf && vip.availableChest.activeSelf);
            ClaimAndClose(free.OnAvailableChestPressed);
            ClaimAndClose(vip.OnAvailableChestPressed);
            Assert.True(Logged("shop_freechest_claimed") && Logged("shop_dailyvipchest_claimed"));
            Run(0.3f);
            // Claiming restarts the 20-hour timer from now, so both read just under 20 hours.
            Assert.StartsWith("19:59:", free.timerText.text);
            Assert.StartsWith("19:59:", vip.timerText.text);
        }

        [Fact]
        public void DoubleTickets_GemsVipClaimAndVideoMinutes()
        {
            GamePreferences.Instance.SetGems(150, null);
            // The reward values are set while the object is hidden, before it is first enabled.
            var screen = Hidden<DoubleTickets>();
            (screen.videoAdMinuteReward, screen.vipMinuteReward, screen.vipIntervalHours) = (5, 30, 24);
            screen.gameObject.SetActive(true);
            Assert.False(DoubleTickets.IsTicketDoublerActivated());

            // The cost is read from the label as the screen shows it: 98 gems for 10 minutes.
            screen.OnTicketAmountChanged(10);
            Assert.Equal("98", screen.gemCost.text);
            screen.OnPurchaseDoubleTicketTimeWithGems();
            // 150 less 98 leaves 52.
            Assert.Equal(52, GamePreferences.Instance.GetGems());
            Assert.True(DoubleTickets.IsTicketDoublerActivated());
            screen.OnTicketAmountChanged(60);
            // 60 minutes cost more than the 52 gems left, so the missing-gems dialogue opens and
            // no gems are spent.
            screen.OnPurchaseDoubleTicketTimeWithGems();
            Assert.True(screen.missingGems.isBlockingWay);
            Assert.Equal(52, GamePreferences.Instance.GetGems());

            screen.OnVipButtonPressed();
            // Not yet VIP, so the button opens the VIP dialogue instead of giving minutes.
            Assert.True(screen.vipDialog.isBlockingWay);
            _user.DirectUpdateVip(true);
            screen.OnVipButtonPressed();
            // The second VIP press adds nothing: the VIP minutes count once per vipIntervalHours.
            screen.OnVipButtonPressed();
            screen.OnVideoAdButtonPressed();
            Assert.True(Logged("rewardedvideo_doubletickets_time_watched"));
            // 10 for gems, 30 once for VIP, 5 and a half for the video (VIP claimed).
            Run(0.3f);
            Assert.StartsWith("00:45:", screen.timeText.text);
            // 10 + 30 + 5.5 gives 45.5 minutes; the 0.3 seconds run since then pulls it slightly
            // below, hence the 45.4 to 45.5 range.
            Assert.InRange((GamePreferences.Instance.UserDoubleTicketsTime.Value - DateTime.UtcNow).TotalMinutes, 45.4, 45.5);
        }

        [Theory]
        [InlineData("purchaseHint")]
        [InlineData("slotsFullHint")]
        [InlineData("unlockingHint")]
        public void ShortOfTicketsSlotsFullOrUnlocking_ShowsItsHintOnly(string hint)
        {
            // Each case sets up one shortage: 9 tickets are below the 10-ticket wooden chest; a
            // full row of purchased slots; or slot 1 unlocking while slot 2 asks to unlock.
            bool shortOfTickets = hint == "purchaseHint";
            GamePreferences.Instance.SetTickets(shortOfTickets ? 9 : 100);
            // Only the slot-full and unlocking cases save slots; the loop does not run when
            // tickets are short.
            for (int i = 1; i <= 5 && !shortOfTickets; i++) Save(i, i == 1 && hint == "unlockingHint" ? State.UNLOCKING : State.PURCHASED, DateTime.UtcNow);
            BuildChestScreen();

            if (hint == "unlockingHint")
            {
                _slots.chest2.purchasedState.OnButtonPressed();
                _dialogue.OnUnlockChest();
            }
            else
            {
                _manager.chest1.OnButtonPressed();
                _dialogue.OnPurchaseChest();
            }
            // Only the hint for this case is shown; the other two stay hidden.
            foreach (var name in new[] { "purchaseHint", "slotsFullHint", "unlockingHint" })
                Assert.Equal(name == hint, Shown(Get<TooltipHint>(_dialogue, name)));
            Assert.Equal(shortOfTickets ? 9 : 100, GamePreferences.Instance.GetTickets());
            // Nothing changes: no tickets are spent, slot 2 keeps its saved state and no purchase
            // is logged.
            Assert.Equal(shortOfTickets ? State.EMPTY : State.PURCHASED, Saved(2));
            Assert.False(Logged("chests_ticketchest_purchased"));
        }

        [Theory]
        [InlineData(15, 9, "10", State.UNLOCKING)]
        [InlineData(25, 0, "0", State.OPENED)]
        public void Countdown_LowersOpenNowPrice_OpensAtZero_OrMissingGems(int minutesAgo, int gems, string price, State state)
        {
            GamePreferences.Instance.SetGems(gems, null);
            Save(1, State.UNLOCKING, DateTime.UtcNow.AddMinutes(-minutesAgo));
            BuildChestScreen();
            // The countdown runs once, moving the slot to OPENED when its time is up.
            Run(1.2f);
            var slot = _slots.chest1;
            Assert.Equal(price, slot.unlockedState.openNowCostText.text);
            Assert.Equal(state, Saved(1));
            Assert.True(Active(slot, state));
            if (state == State.OPENED) return;

            slot.unlockedState.OnButtonPressed();
            _dialogue.OnOpenNowChest();
            // Paid only if the gems cover the price; otherwise the slot keeps unlocking and the
            // missing-gems dialogue blocks the screen.
            bool paid = gems >= int.Parse(price);
            Assert.Equal(paid ? State.OPENED : State.UNLOCKING, Saved(1));
            Assert.Equal(!paid, _slots.missingGems.isBlockingWay);
            Assert.Equal(paid ? gems - int.Parse(price) : gems, GamePreferences.Instance.GetGems());
        }

        [Theory]
        [InlineData(State.EMPTY)]
        [InlineData(State.PURCHASED)]
        [InlineData(State.UNLOCKING)]
        [InlineData(State.OPENED)]
        public void SavedSlots_RestoredInEachState(State state)
        {
            // Slot 3 is saved as gold, so the restored type shows it was read from the save and
            // not from chest3's own setup.
            Save(3, state, DateTime.UtcNow, Chest.Type.chest_gold);
            BuildChestScreen();
            var slot = _slots.chest3;
            foreach (var view in new[] { State.PURCHASED, State.UNLOCKING, State.OPENED })
                Assert.Equal(view == state, Active(slot, view));
            if (state != State.EMPTY) Assert.Equal(Chest.Type.chest_gold, slot.Type);
            Assert.Equal(state, Saved(3));
            // Only a chest that is unlocking blocks starting another unlock.
            Assert.Equal(state != State.UNLOCKING, _slots.CanUnlockNewChest());
        }

        [Theory]
        [InlineData(2, false)]
        [InlineData(-2, true)]
        [InlineData(-3, false)]
        public void RevealClose_ResetsSlotOrTimerOfItsIndex_GiftNotLoadedOrCanceledGivesNothing(int index, bool loaded)
        {
            // Everything starts two days old, so a reset is any later stamp.
            var old = DateTime.UtcNow.AddDays(-2);
            Save(2, State.OPENED, old);
            GamePreferences.Instance.UserFreeChestTime = GamePreferences.Instance.UserVipChestTime = old;
            var ads = Get<AdNetworkAdsProvider>(AdManager.Instance, "_adsProvider");
            ads.SetAvailable(EAdsPlacement.ChestGift, loaded);
            // SkipVideos ends the loaded video as canceled, so no gift coins are paid.
            ads.SkipVideos = true;
            var chest = new Chest { minFreeGiftCoins = 7, maxFreeGiftCoins = 7, shouldShowGift = true, customizationsReward = None };
            var gift = _reveal.slotManager.slot3.freeGiftReward;

            ClaimAndClose(() =>
            {
                _reveal.ShowScreen(chest, index);
                Assert.True(RunUntil(() => _reveal.slotManager.slot3.isRevealed));
                gift.OnWatchVideoPressed();
                // With no video loaded, the not-loaded hint appears and no video starts.
                Assert.Equal(!loaded, Shown(gift.notLoadedHint));
            });
            Assert.Equal(loaded, Logged("rewardedvideo_chests_freegift_canceled"));
            // Canceled or not loaded, the gift adds no coins.
            Assert.Equal(0, GamePreferences.Instance.GetCoins());
            // Each case resets only what its index names; the others keep the old values.
            Assert.Equal(index == 2 ? State.EMPTY : State.OPENED, Saved(2));
            Assert.Equal(index == -2, GamePreferences.Instance.UserFreeChestTime > old);
            Assert.Equal(index == -3, GamePreferences.Instance.UserVipChestTime > old);
        }
    }
}
