/*
 * Holds six nullable times, each stored on its own as an int timestamp under its own key rather
 * than as one JSON value. Initialize reads all six straight into the fields. Every property setter
 * goes through SetTime, which writes that single key and flags the part for server upload, while
 * Persist rewrites all six keys.
 */
using System;
using Model.User.Parts.Base;

namespace Model.User.Parts {
    /// <summary>
    /// The six UTC timers, each under its own int key as a Unix timestamp; 0 stands for an unset
    /// timer, and a stored time keeps whole seconds only.
    /// </summary>
    public class UserTimersState : IUserStatePart {

        private DateTime? _vipDoubleTicketsTime;
        private DateTime? _doubleTicketsTime;
        private DateTime? _freeChestTime;
        private DateTime? _vipChestTime;
        private DateTime? _specialOfferTime;
        private DateTime? _lastCollectTicketsTime;

        public bool NeedUpdateServerModel { get; set; }

        public DateTime? VipDoubleTicketsTime {
            get => _vipDoubleTicketsTime;
            // Every assignment writes storage and flags sync, even when the value is unchanged.
            set => SetTime(ref _vipDoubleTicketsTime, value, "us.tvdt");
        }

        public DateTime? DoubleTicketsTime {
            get => _doubleTicketsTime;
            set => SetTime(ref _doubleTicketsTime, value, "us.tdt");
        }

        public DateTime? FreeChestTime {
            get => _freeChestTime;
            set => SetTime(ref _freeChestTime, value, "us.tfc");
        }

        public DateTime? VipChestTime {
            get => _vipChestTime;
            set => SetTime(ref _vipChestTime, value, "us.tvc");
        }

        public DateTime? SpecialOfferTime {
            get => _specialOfferTime;
            set => SetTime(ref _specialOfferTime, value, "us.tso");
        }

        public DateTime? LastCollectTicketsTime {
            get => _lastCollectTicketsTime;
            set => SetTime(ref _lastCollectTicketsTime, value, "us.tlct");
        }

        /// <summary>
        /// The field keeps the exact value, fractions of a second included, until the next
        /// Initialize, which brings back only the stored whole seconds.
        /// </summary>
        private void SetTime(ref DateTime? field, DateTime? value, string key) {
            field = value;
            Write(key, value);
            this.NeedUpdateServerModel = true;
        }

        private static void Write(string key, DateTime? value) {
            // A time whose timestamp comes out as 0 is stored the same way as null, so it loads as
            // unset.
            SecPlayerPrefs.SecurePlayerPrefs.SetInt(key, value.HasValue ? DateTimeUtils.ConvertDateTimeToUnixTimestamp(value.Value) : 0);
        }

        private static DateTime? Read(string key) {
            int timestamp = SecPlayerPrefs.SecurePlayerPrefs.GetInt(key);
            return timestamp != 0 ? DateTimeUtils.ConvertUnixTimestampToDateTime(timestamp) : (DateTime?) null;
        }

        public void Initialize() {
            // Reads into the fields, so loading neither writes storage nor flags for sync.
            _vipDoubleTicketsTime = Read("us.tvdt");
            _doubleTicketsTime = Read("us.tdt");
            _freeChestTime = Read("us.tfc");
            _vipChestTime = Read("us.tvc");
            _specialOfferTime = Read("us.tso");
            _lastCollectTicketsTime = Read("us.tlct");
        }

        /// <summary>
        /// Writes all six keys from the fields without touching the sync flag, so calling it does
        /// not by itself mark an upload.
        /// </summary>
        public void Persist() {
            Write("us.tvdt", _vipDoubleTicketsTime);
            Write("us.tdt", _doubleTicketsTime);
            Write("us.tfc", _freeChestTime);
            Write("us.tvc", _vipChestTime);
            Write("us.tso", _specialOfferTime);
            Write("us.tlct", _lastCollectTicketsTime);
        }
    }
}
