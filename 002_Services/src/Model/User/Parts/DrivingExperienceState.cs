/*
 * Tracks distance driven per level, saved as JSON under the key "us.des". Initialize loads the
 * list and rebuilds the unsaved total. RegisterDistance and the Items setter change the list, save
 * it at once and set NeedUpdateServerModel.
 */
using System;
using System.Collections.Generic;
using Model.User.Parts.Base;
using UnityEngine;

namespace Model.User.Parts {
    [Serializable]
    public class DrivingExperienceState : IUserStatePart {
        /// <summary>
        /// Not written to JSON, so it is rebuilt from the list after loading or replacement.
        /// </summary>
        [NonSerialized]
        private int _totalDistance;

        public DrivingExperienceState() { }

        [SerializeField]
        private List<DrivingExperienceItem> s = new List<DrivingExperienceItem>();

        public void Initialize() {
            string json = SecPlayerPrefs.SecurePlayerPrefs.GetString("us.des");
            if (!String.IsNullOrEmpty(json)) {
                // Overwrites the serialized list in place. With no stored string, the list keeps
                // its current contents.
                JsonUtility.FromJsonOverwrite(json, this); 
            }
            RecalculateTotalExperience();
        }

        private void RecalculateTotalExperience() {
            _totalDistance = 0;
            foreach (var item in s) {
                _totalDistance += item.Distance;
            }
        }

        public void Persist() {
            string json = JsonUtility.ToJson(this);
            SecPlayerPrefs.SecurePlayerPrefs.SetString("us.des", json);
        }

        public bool NeedUpdateServerModel { get; set; }
        public List<DrivingExperienceItem> Items {
            get => s;
            // Assigning replaces the whole list. Edits made through the getter's list skip saving,
            // the total and the sync flag.
            set {
                s = value;
                this.Persist();
                RecalculateTotalExperience();
                this.NeedUpdateServerModel = true;
            }
        }

        public void RegisterDistance(ELevel level, int dist) {
            // Downhill distance is never recorded, either in the list or in the total.
            if (level == ELevel.Downhill) return;
            
            var entry = s.Find((item) => item.Level == level);
            if (entry != null) {
                entry.Distance += dist;
            } else {
                s.Add(new DrivingExperienceItem(level, dist));
            }

            // Adds only the new distance rather than summing again: 100 then 50 on one level gives
            // that entry 150 and raises the total by 50.
            _totalDistance += dist;
            this.Persist();
            this.NeedUpdateServerModel = true;
        }

        public int GetDrivingExperienceForLevel(ELevel level) {
            var entry = s.Find((item) => item.Level == level);
            return entry != null ? entry.Distance : 0;
        }

        public int GetTotalDistance() {
            return _totalDistance;
        }
    }
}
