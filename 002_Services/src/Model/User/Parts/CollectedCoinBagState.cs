/*
 * Keeps one CollectedCoinBagItem per level in s. The list is loaded from and saved to secure prefs
 * as JSON of the whole object. Every change through RegisterCoinBag or the Items setter saves at
 * once and marks the part for upload.
 */
using System;
using System.Collections.Generic;
using Model.User.Parts.Base;
using UnityEngine;

namespace Model.User.Parts {
    /// <summary>
    /// Distance of the last coin bag collected per level; terrain drops the bags before it.
    /// </summary>
    [Serializable]
    public class CollectedCoinBagState : IUserStatePart {

        [SerializeField]
        private List<CollectedCoinBagItem> s = new List<CollectedCoinBagItem>();

        public void Initialize() {
            string json = SecPlayerPrefs.SecurePlayerPrefs.GetString("us.cbs");
            if (!String.IsNullOrEmpty(json)) {
                // Overwrites s only when something was stored, so a first run keeps the empty
                // list.
                JsonUtility.FromJsonOverwrite(json, this);
            }
        }

        public void Persist() {
            string json = JsonUtility.ToJson(this);
            SecPlayerPrefs.SecurePlayerPrefs.SetString("us.cbs", json);
        }

        public bool NeedUpdateServerModel { get; set; }

        public List<CollectedCoinBagItem> Items {
            get => s;
            // Replacing the list saves it and flags sync; changing the returned list in place does
            // neither.
            set {
                s = value;
                this.Persist();
                this.NeedUpdateServerModel = true;
            }
        }

        public void RegisterCoinBag(ELevel level, int distance) {
            // Each level appears once. An existing entry is overwritten, even with a smaller
            // distance, rather than a second entry being added.
            var entry = s.Find((item) => item.Level == level);
            if (entry != null) {
                entry.Distance = distance;
            } else {
                s.Add(new CollectedCoinBagItem(level, distance));
            }
            this.Persist();
            this.NeedUpdateServerModel = true;
        }

        public int GetDistance(ELevel level) {
            var entry = s.Find((item) => item.Level == level);
            // A level with no bag collected reads as 0.
            return entry != null ? entry.Distance : 0;
        }
    }
}
