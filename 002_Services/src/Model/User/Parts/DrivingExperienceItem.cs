/*
 * Pairs one level with the distance driven on it. Distance stays writable so running totals can
 * grow in place.
 */
using System;
using UnityEngine;

namespace Model.User.Parts {
    [Serializable]
    public class DrivingExperienceItem {
        [SerializeField]
        private ELevel l;
        [SerializeField]
        private int d;

        public DrivingExperienceItem(ELevel level, int distance) {
            this.l = level;
            this.d = distance;
        }

        public ELevel Level => l;

        public int Distance {
            get => d;
            set => d = value;
        }
    }
}
