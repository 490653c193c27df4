/*
 * Holds one chest's saved record: a position index, type, state and time as an integer Unix
 * timestamp, all in fields Unity's serializer writes. A record can be built from a
 * Chest.ChestMeta, which converts its DateTime, or from raw values already in timestamp form.
 * GetChestDateTime converts the time back.
 */
using System;
using Model.User.Parts.Base;
using UnityEngine;

namespace Model.User.Parts {
    [Serializable]
    public class ChestStateItem {
        [SerializeField]
        private int i;

        [SerializeField]
        private Chest.Type t;

        [SerializeField]
        private Chest.ChestMeta.State s;

        [SerializeField]
        private int d;

        public ChestStateItem(int index, Chest.ChestMeta meta) {
            this.i = index;
            this.t = meta.type;
            this.s = meta.state;
            // Stores meta.timeStamp converted to the integer form that d keeps.
            this.d = DateTimeUtils.ConvertDateTimeToUnixTimestamp(meta.timeStamp);
        }

        public ChestStateItem(int index, Chest.Type type, Chest.ChestMeta.State state, int time) {
            this.i = index;
            this.t = type;
            this.s = state;
            this.d = time;
        }

        /// <summary>
        /// Read-only, because the index identifies the record in lookups; type, state and time can
        /// be changed in place.
        /// </summary>
        public int ChestIndex => i;

        public Chest.Type ChestType {
            get => t;
            set { t = value; }
        }

        public Chest.ChestMeta.State ChestState {
            get => s;
            set { s = value; }
        }

        public int ChestTimestamp {
            get => d;
            set {  d = value; }
        }

        public DateTime GetChestDateTime() {
            return DateTimeUtils.ConvertUnixTimestampToDateTime(this.ChestTimestamp);
        }
    }
}
