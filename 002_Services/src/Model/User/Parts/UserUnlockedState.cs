/*
 * The longs l, v and o are tested and set with the enum value cast to long as the mask, and they
 * change only through their property setters, which call Changed. The MultipleWordsFlags sets are
 * changed in place with Set and Unset and reach Changed through the callback that Initialize binds
 * after loading. Either way, JSON of the whole object is rewritten on every single change.
 */
using System;
using Model.User.Parts.Base;
using UnityEngine;

namespace Model.User.Parts {
    /// <summary>
    /// What the user owns: levels, vehicle types and special offers as bit sets of their flag
    /// enums, paint jobs, wheels and the five costume parts as two-word flag sets. Saved as one
    /// JSON value; every change saves and flags for sync.
    /// </summary>
    [Serializable]
    public class UserUnlockedState : IUserStatePart {

        [SerializeField]
        private long l;
        [SerializeField]
        private long v;
        [SerializeField]
        private long o;
        [SerializeField]
        private MultipleWordsFlags p = new MultipleWordsFlags();
        [SerializeField]
        private MultipleWordsFlags w = new MultipleWordsFlags();
        [SerializeField]
        private MultipleWordsFlags ch = new MultipleWordsFlags();
        [SerializeField]
        private MultipleWordsFlags chd = new MultipleWordsFlags();
        [SerializeField]
        private MultipleWordsFlags ct = new MultipleWordsFlags();
        [SerializeField]
        private MultipleWordsFlags cb = new MultipleWordsFlags();
        [SerializeField]
        private MultipleWordsFlags cp = new MultipleWordsFlags();

        public void Initialize() {
            string json = SecPlayerPrefs.SecurePlayerPrefs.GetString("us.uls");
            // When nothing is stored, l, v and o stay 0, so no level, vehicle type or offer is
            // owned on a first run.
            if (!String.IsNullOrEmpty(json)) {
                JsonUtility.FromJsonOverwrite(json, this);
            }
            // Bound after the load, which may have replaced the flag sets.
            foreach (var flags in new[] {p, w, ch, chd, ct, cb, cp}) {
                flags.Bind(Changed);
            }
        }

        public void Persist() {
            string json = JsonUtility.ToJson(this);
            SecPlayerPrefs.SecurePlayerPrefs.SetString("us.uls", json);
        }

        public bool NeedUpdateServerModel { get; set; }

        private void Changed() {
            this.Persist();
            this.NeedUpdateServerModel = true;
        }

        public long UnlockedLevels {
            get => l;
            set {
                l = value;
                Changed();
            }
        }

        public long UnlockedVehicleTypes {
            get => v;
            set {
                v = value;
                Changed();
            }
        }

        public long BoughtSpecialOffers {
            get => o;
            set {
                o = value;
                Changed();
            }
        }

        /// <summary>
        /// The sets are handed out to be changed in place. They have no setter, so their saving
        /// relies on the binding made in Initialize.
        /// </summary>
        public MultipleWordsFlags UnlockedPaints => p;
        public MultipleWordsFlags UnlockedWheels => w;
        public MultipleWordsFlags UnlockedCostumeHats => ch;
        public MultipleWordsFlags UnlockedCostumeHeads => chd;
        public MultipleWordsFlags UnlockedCostumeTops => ct;
        public MultipleWordsFlags UnlockedCostumeBottoms => cb;
        public MultipleWordsFlags UnlockedCostumeProps => cp;

        public bool IsOfferPurchased(ESpecialOffer offer) {
            // Example: with o = 5 and an offer worth 4, 5 & 4 = 4 is nonzero, so it counts as
            // bought; an offer worth 2 gives 0.
            return (o & (long) offer) != 0;
        }

        public void PurchaseOffer(ESpecialOffer offer) {
            // Goes through the property rather than o, so the save and sync flag happen. Buying an
            // owned offer changes no bit but still saves.
            BoughtSpecialOffers = o | (long) offer;
        }

        public bool IsLevelUnlocked(ELevel level) {
            return (l & (long) level) != 0;
        }

        public void UnlockLevel(ELevel level) {
            // Example: l = 1 and a level worth 4 give 1 | 4 = 5, and IsLevelUnlocked then finds 5
            // & 4 nonzero.
            UnlockedLevels = l | (long) level;
        }

        /// <summary>
        /// Counts the ELevel values whose bits meet l, not the bits of l. A set bit that no level
        /// uses adds nothing, and a level worth 0 never counts.
        /// </summary>
        public int GetUserUnlockedLevelsCount() {
            int count = 0;
            foreach (ELevel level in Enum.GetValues(typeof(ELevel))) {
                if (IsLevelUnlocked(level)) {
                    count++;
                }
            }
            return count;
        }

        public bool IsVehicleUnlocked(EVehicleType vehicleType) {
            return (v & (long) vehicleType) != 0;
        }

        public void UnlockVehicle(EVehicleType vehicleType) {
            UnlockedVehicleTypes = v | (long) vehicleType;
        }

        public bool IsVehiclePaintJobUnlocked(EPaintJobType paintJob) {
            return p.IsSet(paintJob);
        }

        public void UnlockVehiclePaintJob(EPaintJobType paintJob) {
            p.Set(paintJob);
        }

        /// <summary>
        /// Paints, wheels and costume parts can be locked again here. Levels, vehicles and offers
        /// have no clearing method.
        /// </summary>
        public void LockVehiclePaintJob(EPaintJobType paintJob) {
            p.Unset(paintJob);
        }

        public bool IsVehicleWheelUnlocked(EWheelType wheelType) {
            return w.IsSet(wheelType);
        }

        public void UnlockVehicleWheel(EWheelType wheelType) {
            w.Set(wheelType);
        }

        public void LockVehicleWheel(EWheelType wheelType) {
            w.Unset(wheelType);
        }

        public bool IsCostumePartUnlocked(ECostumeType costumeType, ECostumePart part) {
            return GetCostumeFlags(part).IsSet(costumeType);
        }

        public void SetCostumePartUnlocked(ECostumeType costumeType, ECostumePart part) {
            GetCostumeFlags(part).Set(costumeType);
        }

        public void SetCostumePartLocked(ECostumeType costumeType, ECostumePart part) {
            GetCostumeFlags(part).Unset(costumeType);
        }

        /// <summary>
        /// Hat, Head, Top, Bottom and Prop each have their own set. Any other value throws
        /// ArgumentOutOfRangeException, and so do the three costume methods that use this.
        /// </summary>
        private MultipleWordsFlags GetCostumeFlags(ECostumePart part) {
            switch (part) {
                case ECostumePart.Hat:
                    return ch;
                case ECostumePart.Head:
                    return chd;
                case ECostumePart.Top:
                    return ct;
                case ECostumePart.Bottom:
                    return cb;
                case ECostumePart.Prop:
                    return cp;
                default:
                    throw new ArgumentOutOfRangeException(nameof(part), part, null);
            }
        }
    }
}
