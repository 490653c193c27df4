using System;
using UnityEngine;

namespace Model.User.Parts {
    /// <summary>
    /// Best distance of one vehicle on one level. Short field names are the keys in storage, so
    /// renaming them loses saved data.
    /// </summary>
    [Serializable]
    public class BestDistanceItem {
        [SerializeField]
        private ELevel l;
        [SerializeField]
        private EVehicleType v;
        [SerializeField]
        private int d;

        public BestDistanceItem(ELevel level, EVehicleType vehicleType, int distance) {
            this.l = level;
            this.v = vehicleType;
            this.d = distance;
        }

        public ELevel Level => l;

        public EVehicleType VehicleType => v;

        public int Distance {
            get => d;
            set => d = value;
        }
    }
}
