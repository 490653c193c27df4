using System;
using UnityEngine;

namespace Model.User.Parts {
    /// <summary>
    /// Distance of the last coin bag collected on one level. Short field names are the keys in
    /// storage, so renaming them loses saved data.
    /// </summary>
    [Serializable]
    public class CollectedCoinBagItem {
        [SerializeField]
        private ELevel l;
        [SerializeField]
        private int d;

        public CollectedCoinBagItem(ELevel level, int distance) {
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
