/*
 * Keeps one saved record per chest index, stored as JSON under "us.pcs". RegisterChest inserts or
 * updates a record, saves straight away and flags NeedUpdateServerModel. GetChest turns a record
 * back into a Chest.ChestMeta. The Chests setter replaces the whole list, saving and flagging the
 * same way.
 */
using System;
using System.Collections.Generic;
using Model.User.Parts.Base;
using UnityEngine;

namespace Model.User.Parts {
    [Serializable]
    public class PurchasedChestState : IUserStatePart {

        [SerializeField]
        private List<ChestStateItem> s = new List<ChestStateItem>();
        
        public void Initialize() {
            string json = SecPlayerPrefs.SecurePlayerPrefs.GetString("us.pcs");
            if (!String.IsNullOrEmpty(json)) {
                JsonUtility.FromJsonOverwrite(json, this); 
            }
        }

        public void Persist() {
            string json = JsonUtility.ToJson(this);
            SecPlayerPrefs.SecurePlayerPrefs.SetString("us.pcs", json);
        }

        public bool NeedUpdateServerModel { get; set; }

        public void RegisterChest(int index, Chest.ChestMeta meta) {
            // The index is the lookup key, so registering an index that is already present
            // overwrites its type, state and time instead of adding a second record.
            var entry = s.Find((item) => item.ChestIndex == index);
            if (entry != null) {
                entry.ChestType = meta.type;
                entry.ChestState = meta.state;
                entry.ChestTimestamp = DateTimeUtils.ConvertDateTimeToUnixTimestamp(meta.timeStamp);
            } else {
                s.Add(new ChestStateItem(index, meta));
            }
            this.Persist();
            this.NeedUpdateServerModel = true;
        }

        public Chest.ChestMeta GetChest(int index) {
            // For an index with no record, the returned meta is left as constructed, so callers
            // get a fresh value rather than null.
            Chest.ChestMeta meta = new Chest.ChestMeta();
            var entry = s.Find((item) => item.ChestIndex == index);
            if (entry != null) {
                meta.type = entry.ChestType;
                meta.state = entry.ChestState;
                meta.timeStamp = DateTimeUtils.ConvertUnixTimestampToDateTime(entry.ChestTimestamp);
            }
            return meta;
        }

        public List<ChestStateItem> Chests {
            get => s;
            set {
                s = value; 
                this.Persist();
                this.NeedUpdateServerModel = true;
            }
        }
    }
}
