/*
 * Builds the UserStateMessage that CruidService sends to save the local UserState. The scalars,
 * enum codes and the two words of each unlock set go through the message constructor in a fixed
 * positional order. Optional values such as the name, special offer index and timers are set
 * afterwards only when present, and each list section is rebuilt into message objects.
 * UserStateDeserializer reads the same fields back, so adding a field means changing both classes
 * and the message type.
 */
using System.Collections.Generic;
using Transport.Messages.Model.User;

namespace Services.Cruid.Utils
{
    public static class UserStateSerializer
    {
        public static UserStateMessage Serialize(UserState state)
        {
            // The arguments are positional, so their order must match the UserStateMessage
            // constructor exactly; swapping two arguments of the same type would still compile but
            // put the values in the wrong fields.
            var message = new UserStateMessage(
                state.Vip, 
                state.AdsRemoved, 
                state.RateGame, 
                (int) state.CurrentVehicleType, 
                (int) state.UserCustomizationState.CostumeHat,
                (int) state.UserCustomizationState.CostumeHead,
                (int) state.UserCustomizationState.CostumeTop,
                (int) state.UserCustomizationState.CostumeBottom,
                (int) state.UserCustomizationState.CostumeProp,
                state.Gems, 
                state.Coins, 
                state.Tickets, 
                state.UserUnlockedState.UnlockedLevels, 
                state.UserUnlockedState.UnlockedVehicleTypes, 
                state.UserUnlockedState.BoughtSpecialOffers, 
                state.UserUnlockedState.UnlockedPaints.Word1, 
                state.UserUnlockedState.UnlockedPaints.Word2, 
                state.UserUnlockedState.UnlockedWheels.Word1, 
                state.UserUnlockedState.UnlockedWheels.Word2,
                state.UserUnlockedState.UnlockedCostumeHats.Word1, 
                state.UserUnlockedState.UnlockedCostumeHats.Word2,
                state.UserUnlockedState.UnlockedCostumeHeads.Word1, 
                state.UserUnlockedState.UnlockedCostumeHeads.Word2,
                state.UserUnlockedState.UnlockedCostumeTops.Word1, 
                state.UserUnlockedState.UnlockedCostumeTops.Word2,
                state.UserUnlockedState.UnlockedCostumeBottoms.Word1, 
                state.UserUnlockedState.UnlockedCostumeBottoms.Word2,
                state.UserUnlockedState.UnlockedCostumeProps.Word1, 
                state.UserUnlockedState.UnlockedCostumeProps.Word2);
            
            // An empty or null name is left out, so the message keeps whatever Name its
            // constructor set.
            if(!string.IsNullOrEmpty(state.Name))
            {
                message.Name = state.Name;
            }

            // Country is copied unconditionally, null included, unlike the optional fields around
            // it.
            message.Country = state.Country;

            // A null offer index and null timers are skipped, leaving the message's own defaults
            // in those fields.
            if(state.CurrentSpecialOfferIndex != null)
            { 
                message.CurrentSpecialOfferIndex = state.CurrentSpecialOfferIndex;
            }

            if (state.UserTimersState.DoubleTicketsTime != null)
            {
                // Reading Value is guarded by the null check; each present timer is sent as a Unix
                // timestamp, the form the deserializer converts back.
                message.DoubleTicketsTime = DateTimeUtils.ConvertDateTimeToUnixTimestamp(state.UserTimersState.DoubleTicketsTime.Value);
            }

            if (state.UserTimersState.VipDoubleTicketsTime != null)
            {
                message.VipDoubleTicketsTime = DateTimeUtils.ConvertDateTimeToUnixTimestamp(state.UserTimersState.VipDoubleTicketsTime.Value);
            }

            if (state.UserTimersState.FreeChestTime != null)
            {
                message.FreeChestTime = DateTimeUtils.ConvertDateTimeToUnixTimestamp(state.UserTimersState.FreeChestTime.Value);
            }

            if (state.UserTimersState.VipChestTime != null)
            {
                message.VipChestTime = DateTimeUtils.ConvertDateTimeToUnixTimestamp(state.UserTimersState.VipChestTime.Value);
            }

            if (state.UserTimersState.SpecialOfferTime != null)
            {
                message.SpecialOfferTime = DateTimeUtils.ConvertDateTimeToUnixTimestamp(state.UserTimersState.SpecialOfferTime.Value);
            }
            
            if (state.UserTimersState.LastCollectTicketsTime != null)
            {
                message.LastCollectTicketsTime = DateTimeUtils.ConvertDateTimeToUnixTimestamp(state.UserTimersState.LastCollectTicketsTime.Value);
            }
                
            // List sections are built after the scalars; each helper iterates a state collection,
            // so a null collection throws NullReferenceException and no message is returned.
            FillBestDistances(message, state);
            FillCollectedCoinBags(message, state);
            FillDrivingExperiences(message, state);
            FillPurchasedChests(message, state);
            FillVehicles(message, state);

            return message;
        }

        private static void FillVehicles(UserStateMessage message, UserState state)
        {
            List<VehicleMessage> vehicleMessages = new List<VehicleMessage>();
            // One message per vehicle in list order: type, paint, wheel, then the eight upgrade
            // levels in the order the VehicleMessage constructor takes them.
            foreach (VehicleItem vehicle in state.VehiclesState.Vehicles)
            {
                vehicleMessages.Add(new VehicleMessage((int) vehicle.VehicleType, (int) vehicle.Paint, (int) vehicle.Wheel, 
                    vehicle.EngineLevel, vehicle.TireLevel, vehicle.SuspensionLevel, vehicle.AwdLevel, vehicle.GearboxLevel, vehicle.BalanceLevel, vehicle.TurboLevel, vehicle.FuelLevel));
            }

            // The message gets a fresh list on each call; nothing from the state's list is shared
            // with it.
            message.Vehicle = vehicleMessages;
        }

        private static void FillPurchasedChests(UserStateMessage message, UserState state)
        {
            List<PurchasedChestMessage> chestMessages = new List<PurchasedChestMessage>();
            foreach (Model.User.Parts.ChestStateItem chest in state.PurchasedChestState.Chests)
            {
                // The chest timestamp is passed unchanged, unlike the timer fields, which are
                // converted.
                chestMessages.Add(new PurchasedChestMessage(chest.ChestIndex, (int) chest.ChestType, (int) chest.ChestState, chest.ChestTimestamp));
            }

            message.PurchasedChest = chestMessages;
        }

        private static void FillDrivingExperiences(UserStateMessage message, UserState state)
        {
            List<DrivingExperienceMessage> drivingExperienceMessages = new List<DrivingExperienceMessage>();
            foreach (Model.User.Parts.DrivingExperienceItem experienceItem in state.DrivingExperienceState.Items)
            {
                // Only the level and the item's Distance are sent for each driving experience
                // entry.
                drivingExperienceMessages.Add(new DrivingExperienceMessage((int) experienceItem.Level, experienceItem.Distance));
            }

            message.DrivingExperience = drivingExperienceMessages;
        }

        private static void FillCollectedCoinBags(UserStateMessage message, UserState state)
        {
            List<CollectedCoinBagMessage> bagMessages = new List<CollectedCoinBagMessage>();
            foreach (Model.User.Parts.CollectedCoinBagItem bagItem in state.CollectedCoinBagState.Items)
            {
                bagMessages.Add(new CollectedCoinBagMessage((int) bagItem.Level, bagItem.Distance));
            }

            message.CollectedCoinBag = bagMessages;
        }

        private static void FillBestDistances(UserStateMessage message, UserState state)
        {
            List<BestDistanceMessage> bestDistanceMessages = new List<BestDistanceMessage>();
            foreach (Model.User.Parts.BestDistanceItem bestDistanceItem in state.BestDistancesState.Items)
            {
                // Each entry carries level, vehicle type and distance, matching the two keys the
                // deserializer rebuilds.
                bestDistanceMessages.Add(new BestDistanceMessage((int) bestDistanceItem.Level, (int) bestDistanceItem.VehicleType, bestDistanceItem.Distance));
            }
            message.BestDistance = bestDistanceMessages;
        }
    }
}
