/*
 * Copies a server UserStateMessage onto the existing local UserState in place, so every holder of
 * that state object sees the server values. Scalars, enum casts, bit-word pairs and timestamps are
 * assigned first. Then each list section is rebuilt from scratch and swapped in whole, and the
 * model is marked valid last. CruidService creates one deserializer per pulled model and calls
 * UpdateLocalModel once. The fields read here match those UserStateSerializer writes, except
 * UserId, which only this direction sets.
 */
using System;
using System.Collections.Generic;
using Model.User.Parts;
using Transport.Messages.Model.User;

namespace Services.Cruid.Utils
{
    public class UserStateDeserializer
    {
        /// <summary>
        /// The object mutated in place; the deserializer holds no other state.
        /// </summary>
        private readonly UserState _userState;

        public UserStateDeserializer(UserState userState)
        {
            _userState = userState;
        }
        
        public void UpdateLocalModel(UserStateMessage msg)
        {
            // A missing user ID becomes 0, the same value RefreshUserState treats as no stored
            // account.
            _userState.UserId = msg.UserId.GetValueOrDefault();
            // Vip goes through DirectUpdateVip rather than a plain assignment, unlike the other
            // scalars.
            _userState.DirectUpdateVip(msg.Vip);
            _userState.AdsRemoved = msg.AdsRemoved;
            _userState.RateGame = msg.RateGame;
            // Enum casts keep whatever integer the server sent, including values with no named
            // member.
            _userState.CurrentVehicleType = (EVehicleType) msg.CurrentVehicleType;
            _userState.UserCustomizationState.CostumeHat = (ECostumeType) msg.CostumeHat;
            _userState.UserCustomizationState.CostumeHead = (ECostumeType) msg.CostumeHead;
            _userState.UserCustomizationState.CostumeTop = (ECostumeType) msg.CostumeTop;
            _userState.UserCustomizationState.CostumeBottom = (ECostumeType) msg.CostumeBottom;
            _userState.UserCustomizationState.CostumeProp = (ECostumeType) msg.CostumeProp;
            _userState.Gems = msg.Gems;
            _userState.Coins = msg.Coins;
            _userState.Tickets = msg.Tickets;
            _userState.UserUnlockedState.UnlockedLevels = msg.UnlockedLevels;
            _userState.UserUnlockedState.UnlockedVehicleTypes = msg.UnlockedVehicleTypes;
            _userState.UserUnlockedState.BoughtSpecialOffers = msg.BoughtSpecialOffers;
            // Each unlock set travels as two words and is rebuilt from both; the serializer sends
            // Word1 then Word2, and they are passed back here in that order.
            _userState.UserUnlockedState.UnlockedPaints.Update(msg.UnlockedPaints1, msg.UnlockedPaints2);
            _userState.UserUnlockedState.UnlockedWheels.Update(msg.UnlockedWheels1, msg.UnlockedWheels2);
            _userState.UserUnlockedState.UnlockedCostumeHats.Update(msg.UnlockedCostumeHats1, msg.UnlockedCostumeHats2);
            _userState.UserUnlockedState.UnlockedCostumeHeads.Update(msg.UnlockedCostumeHeads1, msg.UnlockedCostumeHeads2);
            _userState.UserUnlockedState.UnlockedCostumeTops.Update(msg.UnlockedCostumeTops1, msg.UnlockedCostumeTops2);
            _userState.UserUnlockedState.UnlockedCostumeBottoms.Update(msg.UnlockedCostumeBottoms1, msg.UnlockedCostumeBottoms2);
            _userState.UserUnlockedState.UnlockedCostumeProps.Update(msg.UnlockedCostumeProps1, msg.UnlockedCostumeProps2);
            _userState.Name = msg.Name;
            _userState.Country = msg.Country;
            _userState.CurrentSpecialOfferIndex = msg.CurrentSpecialOfferIndex;
            // Each timer is converted back from the Unix timestamp form the serializer produces.
            _userState.UserTimersState.DoubleTicketsTime = DateTimeUtils.ConvertUnixTimestampToDateTime(msg.DoubleTicketsTime);
            _userState.UserTimersState.VipDoubleTicketsTime = DateTimeUtils.ConvertUnixTimestampToDateTime(msg.VipDoubleTicketsTime);
            _userState.UserTimersState.FreeChestTime = DateTimeUtils.ConvertUnixTimestampToDateTime(msg.FreeChestTime);
            _userState.UserTimersState.VipChestTime = DateTimeUtils.ConvertUnixTimestampToDateTime(msg.VipChestTime);
            _userState.UserTimersState.SpecialOfferTime = DateTimeUtils.ConvertUnixTimestampToDateTime(msg.SpecialOfferTime);
            _userState.UserTimersState.LastCollectTicketsTime = DateTimeUtils.ConvertUnixTimestampToDateTime(msg.LastCollectTicketsTime);
            
            // List sections come after the scalars; each helper throws NullReferenceException if
            // its message list is null, which leaves the state partly updated and not marked
            // valid.
            FillBestDistances(msg);
            FillCollectedCoinBags(msg);
            FillDrivingExperiences(msg);
            FillPurchasedChests(msg);
            FillVehicles(msg);
            
            // Marked last, so a valid flag implies every section above was written.
            _userState.SetModelValid();
        }
        
        private void FillVehicles(UserStateMessage msg)
        {
            // A new list replaces the old one, so vehicles absent from the server copy are dropped
            // locally rather than merged.
            List<VehicleItem> vehicleItems = new List<VehicleItem>();
            foreach (VehicleMessage message in msg.Vehicle)
            {
                // Only the type goes through the constructor; paint, wheel and the eight upgrade
                // levels are set by the initializer.
                var vehicle = new VehicleItem((EVehicleType) message.VehicleType)
                {
                    Paint = (EPaintJobType) message.Paint,
                    Wheel = (EWheelType) message.Wheel,
                        
                    EngineLevel = message.EngineLevel,
                    TireLevel = message.TireLevel,
                    SuspensionLevel = message.SuspensionLevel,
                    AwdLevel = message.AwdLevel,
                    GearboxLevel = message.GearboxLevel,
                    BalanceLevel = message.BalanceLevel,
                    TurboLevel = message.TurboLevel,
                    FuelLevel = message.FuelLevel
                };
                vehicleItems.Add(vehicle);
            }

            _userState.VehiclesState.Vehicles = vehicleItems;
        }

        private void FillPurchasedChests(UserStateMessage msg)
        {
            List<ChestStateItem> chestItems = new List<ChestStateItem>();
            foreach (PurchasedChestMessage message in msg.PurchasedChest)
            {
                // Chest type and state are cast to the Chest enums; the timestamp is passed as
                // received, without conversion.
                chestItems.Add(new ChestStateItem(message.ChestIndex, (Chest.Type) message.ChestType, (Chest.ChestMeta.State) message.ChestState, message.ChestTimestamp));
            }

            _userState.PurchasedChestState.Chests = chestItems;
        }

        private void FillDrivingExperiences(UserStateMessage msg)
        {
            List<DrivingExperienceItem> drivingExperienceItems = new List<DrivingExperienceItem>();
            
            foreach (DrivingExperienceMessage message in msg.DrivingExperience)
            {
                // One item per message, duplicates included; entries for the same level are not
                // merged.
                drivingExperienceItems.Add(new DrivingExperienceItem((ELevel) message.Level, message.TotalValue));
            }

            _userState.DrivingExperienceState.Items = drivingExperienceItems;
        }

        private void FillCollectedCoinBags(UserStateMessage msg)
        {
            List<CollectedCoinBagItem> collectedCoinBagItems = new List<CollectedCoinBagItem>();
            
            foreach (CollectedCoinBagMessage message in msg.CollectedCoinBag)
            {
                collectedCoinBagItems.Add(new CollectedCoinBagItem((ELevel) message.Level, message.Distance));
            }

            _userState.CollectedCoinBagState.Items = collectedCoinBagItems;
        }

        private void FillBestDistances(UserStateMessage msg)
        {
            List<BestDistanceItem> bestDistanceItems = new List<BestDistanceItem>();

            foreach (BestDistanceMessage message in msg.BestDistance)
            {
                // Best distances are keyed by both level and vehicle type.
                bestDistanceItems.Add(new BestDistanceItem((ELevel) message.Level, (EVehicleType) message.VehicleType, message.BestDistance));
            }

            _userState.BestDistancesState.Items = bestDistanceItems;
        }
    }
}
