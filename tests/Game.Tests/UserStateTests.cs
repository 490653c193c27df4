/*
 * Exercises the user state behind GamePreferences: economy calls and the analytics deltas they
 * log, unlock flags packed into two 64-bit words, the daily ticket reset, personal bests, VIP
 * grants and revocations, and the change flag used for syncing. NewUserState builds a new state
 * over the same PlayerPrefs, which stands for an app restart. The cloud path is
 * UserStateSerializer to a message, through PBSerializator bytes and back, then
 * UserStateDeserializer into a fresh state whose PlayerPrefs were wiped. Reflection helpers build
 * ScriptableObject assets with their private type fields set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ScriptableObjects;
using Services.Cruid;
using Services.Cruid.Utils;
using Services.NetworkLayer;
using Transport.Messages.Model.User;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class UserStateTests : GameTest
    {
        /// <summary>
        /// A fixed UTC instant, so stored timestamps can be compared exactly after a restart and
        /// after the byte round trip.
        /// </summary>
        private static readonly DateTime Noon = new DateTime(2024, 5, 1, 12, 0, 0, DateTimeKind.Utc);

        [Fact]
        public void Job5_EconomyUnlocksAndProgressAreKeptAcrossRestartAndCloudRoundTrip()
        {
            var logs = new List<string>();
            // Log messages are captured only while the economy calls run. The handler is removed
            // right afterwards.
            Application.LogCallback onLog = (text, stack, type) => logs.Add(text);
            Application.logMessageReceived += onLog;
            var state = NewUserState();
            var prefs = GamePreferences.Instance;

            // Setters log the difference from the old balance. Coins go 0 + 150 = 150, then
            // SetCoins(100) logs 50 spent. Gems: setting 30 from 0 logs 30 gained, and setting 10
            // logs 20 spent. Tickets: 5 + 2 = 7.
            prefs.AddCoins(150, "level_finished_Italy");
            prefs.SetCoins(100, "upgrade_engine");
            prefs.SetGems(30, "iap_gems");
            prefs.SetGems(10, "chest_open_now");
            prefs.AddTickets(5);
            prefs.AddTickets(2);
            Application.logMessageReceived -= onLog;
            Assert.Equal(100, prefs.GetCoins());
            Assert.Equal(10, prefs.GetGems());
            Assert.Equal(7, prefs.GetTickets());
            Assert.Contains(logs, l => l.Contains("economics_coins_gained") && l.Contains("reason=level_finished_Italy amount=150"));
            Assert.Contains(logs, l => l.Contains("economics_coins_spent") && l.Contains("reason=upgrade_engine amount=50"));
            Assert.Contains(logs, l => l.Contains("economics_gems_gained") && l.Contains("reason=iap_gems amount=30"));
            Assert.Contains(logs, l => l.Contains("economics_gems_spent") && l.Contains("reason=chest_open_now amount=20"));

            prefs.UnlockLevel(ELevel.Italy);
            prefs.UnlockVehicle(EVehicleType.Quad);
            prefs.SetSpecialOfferPurchased(ESpecialOffer.QuadOffer);
            prefs.UnlockVehiclePaintJob(EPaintJobType.quad_9);
            prefs.UnlockVehiclePaintJob(EPaintJobType.quad_vip);
            prefs.UnlockVehicleWheel(EWheelType.scooter_wheel_7);
            prefs.UnlockVehicleWheel(EWheelType.scooter_wheel_buggy);
            // btr_camo is unlocked and locked again, so the saved state must show it locked.
            prefs.UnlockVehicleWheel(EWheelType.btr_camo);
            prefs.LockVehicleWheel(EWheelType.btr_camo);
            prefs.SetCostumePartUnlocked(ECostumeType.Wolverine, ECostumePart.Prop);
            prefs.SetSelectedCostumePart(ECostumeType.Wolverine, ECostumePart.Prop);
            prefs.PurchaseVehicle(EVehicleType.Quad);
            prefs.CurrentVehicleType = EVehicleType.Quad;
            prefs.SetSelectedVehiclePaintJob(EVehicleType.Quad, EPaintJobType.quad_vip);
            prefs.SetSelectedVehicleWheel(EVehicleType.Quad, EWheelType.scooter_wheel_buggy);
            prefs.SetUpgradeLevel(EVehicleType.Quad, EUpgradeType.Awd, 3);
            prefs.SetUpgradeLevel(EVehicleType.Quad, EUpgradeType.Fuel, 8);
            // Italy's best is 500 by the Quad, and Jungle's is 40, so the best over every level is
            // 500 + 40 = 540.
            prefs.SetPersonalBest(ELevel.Italy, EVehicleType.Jeep, 300);
            prefs.SetPersonalBest(ELevel.Italy, EVehicleType.Quad, 500);
            prefs.SetPersonalBest(ELevel.Jungle, EVehicleType.Jeep, 40);
            // Driving experience accumulates: 700 + 50 = 750, which is also the total distance.
            prefs.SetDrivingExperienceForLevel(ELevel.Italy, 700);
            prefs.SetDrivingExperienceForLevel(ELevel.Italy, 50);
            prefs.SetCoinBagCollected(ELevel.Jungle, 800);
            prefs.SetChestSlot(2, new Chest.ChestMeta { type = Chest.Type.chest_gold, state = Chest.ChestMeta.State.UNLOCKING, timeStamp = Noon });
            prefs.UserFreeChestTime = Noon.AddHours(1);
            prefs.UserVipChestTime = Noon.AddHours(2);
            prefs.UserDoubleTicketsTime = Noon.AddHours(3);
            prefs.UserVipDoubleTicketsTime = Noon.AddHours(4);
            prefs.UserSpecialOfferTime = Noon.AddHours(5);
            prefs.SetSpecialOfferIndex(4);
            prefs.UserName = "Ann";
            prefs.RateGame = true;
            prefs.UserAdsRemoved = true;
            state.UserId = 77;
            state.Country = "PT";
            // EnableVip runs before saving, so VIP flags and the VIP costume unlocks must survive
            // both restart and download.
            state.EnableVip(VipSettings());

            // A restart: a new state over the same prefs.
            NewUserState();
            AssertEverything(GamePreferences.Instance);
            Assert.Equal(77, GamePreferences.Instance.GetCurrentUserId());
            Assert.Equal("PT", GamePreferences.Instance.UserCountry);

            // Upload and download: every field the message carries comes back into a fresh state.
            var message = ThroughBytes(UserStateSerializer.Serialize(state));
            // Wiping PlayerPrefs means the fresh state can only get its values from the downloaded
            // message.
            PlayerPrefs.DeleteAll();
            var fresh = NewUserState();
            new UserStateDeserializer(fresh).UpdateLocalModel(message);
            AssertEverything(GamePreferences.Instance);
            Assert.Equal("PT", GamePreferences.Instance.UserCountry);
            // Re-serializing the fresh state must give the same bytes as the original, so nothing
            // the message carries is lost or altered.
            Assert.Equal(Bytes(UserStateSerializer.Serialize(state)), Bytes(UserStateSerializer.Serialize(fresh)));
        }

        /// <summary>
        /// Checks the full set of values written in the economy test. It runs once after the
        /// restart and once after the download.
        /// </summary>
        private static void AssertEverything(GamePreferences prefs)
        {
            Assert.Equal(new[] {100, 10, 7}, new[] {prefs.GetCoins(), prefs.GetGems(), prefs.GetTickets()});
            Assert.True(prefs.IsLevelUnlocked(ELevel.Italy));
            Assert.False(prefs.IsLevelUnlocked(ELevel.Tundra));
            // Only Italy was unlocked, so the unlocked-level count is 1.
            Assert.Equal(1, prefs.GetUserUnlockedLevelsCount());
            Assert.True(prefs.IsVehicleUnlocked(EVehicleType.Quad));
            Assert.True(prefs.IsSpecialOfferPurchased(ESpecialOffer.QuadOffer));
            Assert.False(prefs.IsSpecialOfferPurchased(ESpecialOffer.BtrOffer));
            Assert.True(prefs.IsVehiclePaintJobUnlocked(EPaintJobType.quad_9));
            Assert.True(prefs.IsVehiclePaintJobUnlocked(EPaintJobType.quad_vip));
            Assert.True(prefs.IsVehicleWheelUnlocked(EWheelType.scooter_wheel_7));
            Assert.True(prefs.IsVehicleWheelUnlocked(EWheelType.scooter_wheel_buggy));
            Assert.False(prefs.IsVehicleWheelUnlocked(EWheelType.btr_camo));
            Assert.True(prefs.IsCostumePartUnlocked(Costume(ECostumeType.Wolverine), ECostumePart.Prop));
            Assert.False(prefs.IsCostumePartUnlocked(Costume(ECostumeType.Wolverine), ECostumePart.Hat));
            Assert.Equal(ECostumeType.Wolverine, prefs.GetSelectedCostumePart(ECostumePart.Prop));
            Assert.True(prefs.IsVehiclePurchased(EVehicleType.Quad));
            Assert.False(prefs.IsVehiclePurchased(EVehicleType.BTR));
            Assert.Equal(EVehicleType.Quad, prefs.CurrentVehicleType);
            Assert.Equal(EPaintJobType.quad_vip, prefs.GetSelectedVehiclePaintJob(EVehicleType.Quad));
            Assert.Equal(EWheelType.scooter_wheel_buggy, prefs.GetSelectedVehicleWheel(EVehicleType.Quad));
            Assert.Equal(3, prefs.GetUpgradeLevel(EVehicleType.Quad, EUpgradeType.Awd));
            Assert.Equal(8, prefs.GetUpgradeLevel(EVehicleType.Quad, EUpgradeType.Fuel));
            Assert.Equal(0, prefs.GetUpgradeLevel(EVehicleType.Quad, EUpgradeType.Engine));
            // Without a vehicle, the best distance for a level is the largest across vehicles:
            // Quad's 500 beats Jeep's 300.
            Assert.Equal(500, prefs.GetPersonalBestDistance(ELevel.Italy));
            Assert.Equal(300, prefs.GetPersonalBestDistance(ELevel.Italy, EVehicleType.Jeep));
            Assert.Equal(EVehicleType.Quad, prefs.GetPersonalBestVehicle(ELevel.Italy));
            Assert.Equal(540, prefs.GetEveryLevelBest());
            Assert.Equal(750, prefs.GetDrivingExperienceForLevel(ELevel.Italy));
            Assert.Equal(750, prefs.GetTotalDistance());
            Assert.Equal(800, prefs.GetCoinBagCollected(ELevel.Jungle));
            Assert.Equal(0, prefs.GetCoinBagCollected(ELevel.Italy));
            var chest = prefs.GetChestSlotMeta(2);
            Assert.Equal((Chest.Type.chest_gold, Chest.ChestMeta.State.UNLOCKING, Noon), (chest.type, chest.state, chest.timeStamp));
            Assert.Equal(Noon.AddHours(1), prefs.UserFreeChestTime);
            Assert.Equal(Noon.AddHours(2), prefs.UserVipChestTime);
            Assert.Equal(Noon.AddHours(3), prefs.UserDoubleTicketsTime);
            Assert.Equal(Noon.AddHours(4), prefs.UserVipDoubleTicketsTime);
            Assert.Equal(Noon.AddHours(5), prefs.UserSpecialOfferTime);
            Assert.Equal(4, prefs.GetSpecialOfferIndex(0));
            Assert.Equal("Ann", prefs.UserName);
            Assert.True(prefs.RateGame && prefs.UserAdsRemoved && prefs.UserVip);
            // Holds only because EnableVip unlocked the VIP costume parts before the state was
            // saved.
            Assert.True(prefs.IsCostumePartUnlocked(Costume(ECostumeType.VipCostume), ECostumePart.Top));
        }

        /// <summary>
        /// Paint value n is stored as bit n - 1 of Word1 for 1 to 63, and as bit n - 64 of Word2
        /// from 64 up. For example, 73 sets bit 9 of Word2. The neighbours n - 1 and n + 1 must
        /// stay locked.
        /// </summary>
        [Theory]
        [InlineData(1, 1L, 0L)]
        [InlineData(33, 1L << 32, 0L)]
        [InlineData(63, 1L << 62, 0L)]
        [InlineData(64, 0L, 1L)]
        [InlineData(73, 0L, 1L << 9)]
        public void TwoWordFlagsSetOnlyTheirOwnBitOnEitherSideOfTheWordEdge(int value, long word1, long word2)
        {
            var state = NewUserState();
            var prefs = GamePreferences.Instance;
            var paints = state.UserUnlockedState.UnlockedPaints;

            prefs.UnlockVehiclePaintJob((EPaintJobType) value);
            Assert.Equal((word1, word2), (paints.Word1, paints.Word2));
            Assert.True(prefs.IsVehiclePaintJobUnlocked((EPaintJobType) value));
            Assert.False(prefs.IsVehiclePaintJobUnlocked((EPaintJobType) (value - 1)));
            Assert.False(prefs.IsVehiclePaintJobUnlocked((EPaintJobType) (value + 1)));

            // Unlocking then locking the neighbour leaves the words unchanged, so locking clears
            // only its own bit. Locking the value itself empties both words.
            prefs.UnlockVehiclePaintJob((EPaintJobType) (value - 1));
            prefs.LockVehiclePaintJob((EPaintJobType) (value - 1));
            Assert.Equal((word1, word2), (paints.Word1, paints.Word2));
            prefs.LockVehiclePaintJob((EPaintJobType) value);
            Assert.Equal((0L, 0L), (paints.Word1, paints.Word2));

            // Wheels follow the same scheme; a server's words read back member by member.
            state.UserUnlockedState.UnlockedWheels.Update(1L << 62, 1L << 4);
            // The words set here read back as scooter_wheel_7 and scooter_wheel_vip, while
            // scooter_wheel_buggy and default_value stay locked.
            Assert.True(prefs.IsVehicleWheelUnlocked(EWheelType.scooter_wheel_7));
            Assert.True(prefs.IsVehicleWheelUnlocked(EWheelType.scooter_wheel_vip));
            Assert.False(prefs.IsVehicleWheelUnlocked(EWheelType.scooter_wheel_buggy));
            Assert.False(prefs.IsVehicleWheelUnlocked(EWheelType.default_value));
        }

        /// <summary>
        /// Collecting on the same UTC day adds to the balance (5 + 2 = 7). Any earlier day,
        /// yesterday or a year back, restarts it at the collected 2. Either way, the collect time
        /// becomes today.
        /// </summary>
        [Theory]
        [InlineData(0, 7)]
        [InlineData(-1, 2)]
        [InlineData(-366, 2)]
        public void TicketsRestartOnANewUtcDay(int daysSinceLastCollect, int expected)
        {
            var state = NewUserState();
            GamePreferences.Instance.SetTickets(5);
            state.UserTimersState.LastCollectTicketsTime = DateTime.UtcNow.AddDays(daysSinceLastCollect);

            GamePreferences.Instance.AddTickets(2);

            Assert.Equal(expected, GamePreferences.Instance.GetTickets());
            Assert.Equal(DateTime.UtcNow.Date, state.UserTimersState.LastCollectTicketsTime.Value.Date);
        }

        [Fact]
        public void BestDistanceKeepsTheLargerRecordAndNamesTheBestVehicle()
        {
            NewUserState();
            var prefs = GamePreferences.Instance;
            // With no record, a level reports distance 0 and Jeep as its best vehicle.
            Assert.Equal(0, prefs.GetPersonalBestDistance(ELevel.Tundra));
            Assert.Equal(EVehicleType.Jeep, prefs.GetPersonalBestVehicle(ELevel.Tundra));

            // A repeated 650 changes nothing, and Buggy's later 120 does not replace its 400.
            // Tundra's best is 650 by the BTR, and adding Italy's 900 gives 650 + 900 = 1550.
            prefs.SetPersonalBest(ELevel.Tundra, EVehicleType.Buggy, 400);
            prefs.SetPersonalBest(ELevel.Tundra, EVehicleType.BTR, 650);
            prefs.SetPersonalBest(ELevel.Tundra, EVehicleType.BTR, 650);
            prefs.SetPersonalBest(ELevel.Tundra, EVehicleType.Buggy, 120);
            prefs.SetPersonalBest(ELevel.Italy, EVehicleType.Buggy, 900);

            Assert.Equal(400, prefs.GetPersonalBestDistance(ELevel.Tundra, EVehicleType.Buggy));
            Assert.Equal(650, prefs.GetPersonalBestDistance(ELevel.Tundra));
            Assert.Equal(EVehicleType.BTR, prefs.GetPersonalBestVehicle(ELevel.Tundra));
            Assert.Equal(EVehicleType.Buggy, prefs.GetPersonalBestVehicle(ELevel.Italy));
            Assert.Equal(1550, prefs.GetEveryLevelBest());
        }

        [Fact]
        public void VipUnlocksItsItemsAndLosingItLocksThemAndTakesOffTheWornVipPart()
        {
            var state = NewUserState();
            var prefs = GamePreferences.Instance;
            var vip = VipSettings();
            // VIP settings are published through the holder, and the Cruid service runs with the
            // network component disabled.
            Add<ScriptableObjectHolder>().VipSettings = vip;
            var net = Add<NetworkService>();
            net.enabled = false;
            Add<CruidService>().Initialize(state, net);
            var player = Add<CustomizationPlayerController>();
            // Every public field of the player controller gets its own SpriteRenderer, so
            // equipping can set any part's sprite.
            foreach (var field in typeof(CustomizationPlayerController).GetFields())
            {
                field.SetValue(player, Add<SpriteRenderer>());
            }
            var customizations = Add<PlayerCustomizations>();
            customizations.player = player;
            customizations.costumes = new List<PlayerCostumeSetting> {vip.VipCostume, Costume(ECostumeType.Batman)};
            // The VIP costume gets a real hat sprite, so wearing it leaves a non-null sprite on
            // the player.
            Set(vip.VipCostume, "_hat", Resources.Load<Sprite>("Costumes/VipHat"));

            // Turning VIP on unlocks every part of the VIP costume plus the VIP paint job and
            // wheel.
            prefs.UserVip = true;
            Assert.True(prefs.UserVip);
            foreach (ECostumePart part in Enum.GetValues(typeof(ECostumePart)))
            {
                Assert.True(prefs.IsCostumePartUnlocked(vip.VipCostume, part));
            }
            Assert.True(prefs.IsVehiclePaintJobUnlocked(EPaintJobType.quad_vip));
            Assert.True(prefs.IsVehicleWheelUnlocked(EWheelType.scooter_wheel_vip));
            prefs.SetSelectedCostumePart(ECostumeType.VipCostume, ECostumePart.Hat);
            prefs.SetSelectedCostumePart(ECostumeType.Batman, ECostumePart.Top);
            customizations.UpdateEquipment();
            Assert.NotNull(player.hat.sprite);

            // Turning VIP off locks those items again. The worn VIP hat falls back to DefaultMale,
            // while the non-VIP Batman top stays selected.
            prefs.UserVip = false;
            Assert.False(prefs.UserVip);
            Assert.False(prefs.IsCostumePartUnlocked(vip.VipCostume, ECostumePart.Hat));
            Assert.False(prefs.IsVehiclePaintJobUnlocked(EPaintJobType.quad_vip));
            Assert.False(prefs.IsVehicleWheelUnlocked(EWheelType.scooter_wheel_vip));
            Assert.Equal(ECostumeType.DefaultMale, prefs.GetSelectedCostumePart(ECostumePart.Hat));
            Assert.Equal(ECostumeType.Batman, prefs.GetSelectedCostumePart(ECostumePart.Top));
            // The worn VIP hat is taken off the player.
            Assert.Null(player.hat.sprite);

            // The server's flag alone changes no unlock.
            state.DirectUpdateVip(true);
            // The server flag persists, as IsVip after a reload shows, yet the VIP paint job stays
            // locked.
            Assert.True(NewUserState().IsVip);
            Assert.False(GamePreferences.Instance.IsVehiclePaintJobUnlocked(EPaintJobType.quad_vip));
        }

        [Fact]
        public void SyncFlagReportsEachChangeOnceUntilDirtyAgainAndADownloadClosesIt()
        {
            var state = NewUserState();
            // A new state starts unchanged.
            Assert.False(state.GetModelWasChangedAndReset());

            GamePreferences.Instance.AddCoins(5, null);
            // A change reports true once, and reading the flag resets it.
            Assert.True(state.GetModelWasChangedAndReset());
            Assert.False(state.GetModelWasChangedAndReset());

            GamePreferences.Instance.SetCoinBagCollected(ELevel.Italy, 10);
            Assert.True(state.GetModelWasChangedAndReset());
            // Setting a timer field directly also counts as a change.
            state.UserTimersState.FreeChestTime = Noon;
            Assert.True(state.GetModelWasChangedAndReset());

            state.SetDirty();
            Assert.True(state.GetModelWasChangedAndReset());

            GamePreferences.Instance.UnlockVehicleWheel(EWheelType.btr_camo);
            // SetModelValid clears a pending change, so a write followed by it reports nothing.
            state.SetModelValid();
            Assert.False(state.GetModelWasChangedAndReset());

            // Loading a saved state is no change either.
            var reloaded = new UserState();
            // Loading reports no change, yet the wheel unlocked just before SetModelValid is
            // present, so that write was still saved.
            Assert.False(reloaded.GetModelWasChangedAndReset());
            Assert.True(reloaded.UserUnlockedState.IsVehicleWheelUnlocked(EWheelType.btr_camo));
        }

        /// <summary>
        /// Builds VIP settings with the VIP costume, one VIP paint job and one VIP wheel, each
        /// asset carrying its type in a private field.
        /// </summary>
        private static VipPreferences VipSettings()
        {
            var vip = ScriptableObject.CreateInstance<VipPreferences>();
            vip.VipCostume = Costume(ECostumeType.VipCostume);
            vip.VipPaintJobs = new[] {Asset<VehiclePaintJobSetting>("_paintType", EPaintJobType.quad_vip)};
            vip.VipWheels = new[] {Asset<VehicleWheelSetting>("_wheelType", EWheelType.scooter_wheel_vip)};
            return vip;
        }

        private static PlayerCostumeSetting Costume(ECostumeType type)
        {
            return Asset<PlayerCostumeSetting>("_costumeType", type);
        }

        /// <summary>
        /// Creates a ScriptableObject of type T and sets the named private field to the given
        /// value.
        /// </summary>
        private static T Asset<T>(string field, object value) where T : ScriptableObject
        {
            var asset = ScriptableObject.CreateInstance<T>();
            Set(asset, field, value);
            return asset;
        }

        /// <summary>
        /// Encodes a message to bytes with PBSerializator. The byte arrays let two states' messages
        /// be compared exactly.
        /// </summary>
        private static byte[] Bytes(UserStateMessage message)
        {
            var stream = new MemoryStream();
            new PBSerializator().Serialize(stream, message);
            return stream.ToArray();
        }

        private static UserStateMessage ThroughBytes(UserStateMessage message)
        {
            // Sends the message through its byte encoding and back, so the test sees only what
            // survives the wire format.
            return (UserStateMessage) new PBSerializator().Deserialize(new MemoryStream(Bytes(message)), null, typeof(UserStateMessage));
        }
    }
}
