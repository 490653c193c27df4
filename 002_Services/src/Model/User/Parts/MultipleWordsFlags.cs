using System;
using System.Reflection;
using UnityEngine;

namespace Model.User.Parts {
    /// <summary>
    /// A set of enum members kept in two 64-bit words; each member's bit is the one its
    /// MultipleWordsFlagEnum attribute gives (Word1 for values 1 to 63, Word2 from 64 on). A member
    /// without the attribute has no bit and is never in the set.
    /// </summary>
    [Serializable]
    public class MultipleWordsFlags {
        [SerializeField]
        private long w1;
        [SerializeField]
        private long w2;

        /// <summary>
        /// Raised on every change so the owning part saves and flags for sync; not saved itself.
        /// </summary>
        [NonSerialized]
        private Action _onChanged;

        private static readonly MultipleWordsFlagEnumAttribute NoBit = new MultipleWordsFlagEnumAttribute(0, 0);

        public long Word1 => w1;

        public long Word2 => w2;

        public void Bind(Action onChanged) {
            _onChanged = onChanged;
        }

        public void Update(long word1, long word2) {
            w1 = word1;
            w2 = word2;
            _onChanged?.Invoke();
        }

        public bool IsSet(Enum value) {
            var bit = GetBit(value);
            return (w1 & bit.Word1) != 0 || (w2 & bit.Word2) != 0;
        }

        public void Set(Enum value) {
            var bit = GetBit(value);
            Update(w1 | bit.Word1, w2 | bit.Word2);
        }

        public void Unset(Enum value) {
            var bit = GetBit(value);
            Update(w1 & ~bit.Word1, w2 & ~bit.Word2);
        }

        private static MultipleWordsFlagEnumAttribute GetBit(Enum value) {
            var member = value.GetType().GetField(value.ToString());
            return member?.GetCustomAttribute<MultipleWordsFlagEnumAttribute>() ?? NoBit;
        }
    }
}
