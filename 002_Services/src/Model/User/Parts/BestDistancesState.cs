using System;
using System.Collections.Generic;
using Model.User.Parts.Base;
using UnityEngine;

namespace Model.User.Parts {
    /// <summary>
    /// Best distance per level and vehicle, one item per pair; the level best is the largest over
    /// its vehicles.
    /// </summary>
    [Serializable]
    public class BestDistancesState : IUserStatePart {

        [SerializeField]
        private List<BestDistanceItem> s = new List<BestDistanceItem>();

        public void Initialize() {
            string json = SecPlayerPrefs.SecurePlayerPrefs.GetString("us.bds");
            if (!String.IsNullOrEmpty(json)) {
                JsonUtility.FromJsonOverwrite(json, this);
            }
        }

        public void Persist() {
            string json = JsonUtility.ToJson(this);
            SecPlayerPrefs.SecurePlayerPrefs.SetString("us.bds", json);
        }

        public bool NeedUpdateServerModel { get; set; }

        public List<BestDistanceItem> Items {
            get => s;
            set {
                s = value;
                this.Persist();
                this.NeedUpdateServerModel = true;
            }
        }

        /// <summary>
        /// Keeps the larger of the stored and the new distance, so registering the same record
        /// twice changes nothing.
        /// </summary>
        public void RegisterDistance(ELevel level, EVehicleType vehicleType, int distance) {
            var entry = s.Find((item) => item.Level == level && item.VehicleType == vehicleType);
            if (entry == null) {
                s.Add(new BestDistanceItem(level, vehicleType, distance));
            } else if (entry.Distance < distance) {
                entry.Distance = distance;
            } else {
                return;
            }
            this.Persist();
            this.NeedUpdateServerModel = true;
        }

        public int GetBestDistance(ELevel level, EVehicleType vehicleType) {
            var entry = s.Find((item) => item.Level == level && item.VehicleType == vehicleType);
            return entry != null ? entry.Distance : 0;
        }

        public int GetBestDistance(ELevel level) {
            var best = GetBest(level);
            return best != null ? best.Distance : 0;
        }

        /// <summary>
        /// A level without a record names the Jeep, the vehicle every player starts with.
        /// </summary>
        public EVehicleType GetBestVehicle(ELevel level) {
            var best = GetBest(level);
            return best != null ? best.VehicleType : EVehicleType.Jeep;
        }

        private BestDistanceItem GetBest(ELevel level) {
            BestDistanceItem best = null;
            foreach (var item in s) {
                if (item.Level == level && (best == null || item.Distance > best.Distance)) {
                    best = item;
                }
            }
            return best;
        }
    }
}
