/*
 * Keeps a list of VehicleItem in s, saved as JSON of the whole object in secure prefs. Reads go
 * through Find and fall back to default_value for paint and wheel and to 0 for upgrades when a
 * vehicle has no item. Writes go through GetOrAdd and then Changed, which saves the whole list and
 * flags it for the server.
 */
using System;
using System.Collections.Generic;
using Model.User.Parts.Base;
using UnityEngine;

namespace Model.User.Parts {
    /// <summary>
    /// One item per purchased vehicle with its paint job, wheel and upgrade levels; the server keeps
    /// the same list, so owning a vehicle means having its item. A setting for a vehicle without an
    /// item adds one.
    /// </summary>
    [Serializable]
    public class VehiclesState : IUserStatePart {

        [SerializeField]
        private List<VehicleItem> s = new List<VehicleItem>();

        /// <summary>
        /// When nothing is stored the list stays empty, so no vehicle counts as purchased.
        /// </summary>
        public void Initialize() {
            string json = SecPlayerPrefs.SecurePlayerPrefs.GetString("us.vs");
            if (!String.IsNullOrEmpty(json)) {
                JsonUtility.FromJsonOverwrite(json, this);
            }
        }

        public void Persist() {
            string json = JsonUtility.ToJson(this);
            SecPlayerPrefs.SecurePlayerPrefs.SetString("us.vs", json);
        }

        public bool NeedUpdateServerModel { get; set; }

        public List<VehicleItem> Vehicles {
            get => s;
            set {
                s = value;
                this.Persist();
                this.NeedUpdateServerModel = true;
            }
        }

        public bool IsVehiclePurchased(EVehicleType vehicleType) {
            return Find(vehicleType) != null;
        }

        /// <summary>
        /// Buying an owned vehicle keeps its item and settings but still saves and flags sync.
        /// </summary>
        public void PurchaseVehicle(EVehicleType vehicleType) {
            GetOrAdd(vehicleType);
            Changed();
        }

        public EPaintJobType GetSelectedVehiclePaintJob(EVehicleType vehicleType) {
            var entry = Find(vehicleType);
            return entry != null ? entry.Paint : EPaintJobType.default_value;
        }

        public void SetSelectedVehiclePaintJob(EVehicleType vehicleType, EPaintJobType paintJob) {
            GetOrAdd(vehicleType).Paint = paintJob;
            Changed();
        }

        public EWheelType GetSelectedVehicleWheel(EVehicleType vehicleType) {
            var entry = Find(vehicleType);
            return entry != null ? entry.Wheel : EWheelType.default_value;
        }

        public void SetSelectedVehicleWheel(EVehicleType vehicleType, EWheelType wheelType) {
            GetOrAdd(vehicleType).Wheel = wheelType;
            Changed();
        }

        public int GetUpgradeLevel(EVehicleType vehicleType, EUpgradeType upgradeType) {
            var entry = Find(vehicleType);
            return entry != null ? entry.GetUpgradeLevel(upgradeType) : 0;
        }

        /// <summary>
        /// Example: setting an upgrade on a vehicle with no item first adds an item for it, so
        /// IsVehiclePurchased then returns true for that vehicle.
        /// </summary>
        public void SeUpgradeLevel(EVehicleType vehicleType, EUpgradeType upgradeType, int level) {
            GetOrAdd(vehicleType).SetUpgradeLevel(upgradeType, level);
            Changed();
        }

        /// <summary>
        /// The first match is used. GetOrAdd never adds a second item for a type, but a list given
        /// to the Vehicles setter is taken as it is.
        /// </summary>
        private VehicleItem Find(EVehicleType vehicleType) {
            return s.Find((item) => item.VehicleType == vehicleType);
        }

        private VehicleItem GetOrAdd(EVehicleType vehicleType) {
            var entry = Find(vehicleType);
            if (entry == null) {
                entry = new VehicleItem(vehicleType);
                s.Add(entry);
            }
            return entry;
        }

        private void Changed() {
            this.Persist();
            this.NeedUpdateServerModel = true;
        }
    }
}
