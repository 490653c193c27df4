/*
 * Holds the selected costume for five body parts, each saved as an integer under its own key.
 * Every property setter writes its key at once and sets NeedUpdateServerModel. Initialize fills
 * the fields from storage, and Persist rewrites all five keys from the fields.
 * GetSelectedCostumePart and SetSelectedCostumePart map an ECostumePart to the matching property,
 * and DeselectVipPart builds on both to fall back to the default costume.
 */
using System;
using Model.User.Parts.Base;

namespace Model.User.Parts {
    public class UserCustomizationState : IUserStatePart {
        
        /// <summary>
        /// Also the fallback that Initialize uses, so reset and first-run costumes are the same.
        /// </summary>
        private const ECostumeType DEFAULT_COSTUME = ECostumeType.DefaultMale;
        
        /// <summary>
        /// These backing fields hold the values in memory; writing them directly, as Initialize
        /// does, skips storage and the sync flag.
        /// </summary>
        private ECostumeType _costumeHat;
        private ECostumeType _costumeHead;
        private ECostumeType _costumeTop;
        private ECostumeType _costumeBottom;
        private ECostumeType _costumeProp;

        /// <summary>
        /// Set by every costume setter; nothing in this class clears it.
        /// </summary>
        public bool NeedUpdateServerModel { get; set; }
        
        /// <summary>
        /// Each costume setter follows the same pattern: store, save under the part's key, then
        /// flag for server update. The key here must match the one Initialize and Persist use.
        /// </summary>
        public ECostumeType CostumeHat {
            get => _costumeHat;
            set {
                _costumeHat = value;
                SecPlayerPrefs.SecurePlayerPrefs.SetInt("us.cmha", (int)value);
                this.NeedUpdateServerModel = true;
            }
        }

        public ECostumeType CostumeHead {
            get => _costumeHead;
            set {
                _costumeHead = value;
                SecPlayerPrefs.SecurePlayerPrefs.SetInt("us.cmhd", (int)value);
                this.NeedUpdateServerModel = true;
            }
        }

        public ECostumeType CostumeTop {
            get => _costumeTop;
            set {
                _costumeTop = value;
                SecPlayerPrefs.SecurePlayerPrefs.SetInt("us.cmt", (int)value);
                this.NeedUpdateServerModel = true;
            }
        }

        public ECostumeType CostumeBottom {
            get => _costumeBottom;
            set {
                _costumeBottom = value;
                SecPlayerPrefs.SecurePlayerPrefs.SetInt("us.cmb", (int)value);
                this.NeedUpdateServerModel = true;
            }
        }

        public ECostumeType CostumeProp {
            get => _costumeProp;
            set {
                _costumeProp = value;
                SecPlayerPrefs.SecurePlayerPrefs.SetInt("us.cmp", (int)value);
                this.NeedUpdateServerModel = true;
            }
        }

        /// <summary>
        /// Reads through the properties. Any part outside the five listed throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public ECostumeType GetSelectedCostumePart(ECostumePart part) {
            switch (part) {
                case ECostumePart.Hat:
                    return CostumeHat;
                case ECostumePart.Head:
                    return CostumeHead;
                case ECostumePart.Top:
                    return CostumeTop;
                case ECostumePart.Bottom:
                    return CostumeBottom;
                case ECostumePart.Prop:
                    return CostumeProp;
                default:
                    throw new ArgumentOutOfRangeException(nameof(part), part, null);
            }
        }

        /// <summary>
        /// Assigns through the property setters, so the choice is saved and flagged at once.
        /// Unlisted parts throw, as in the getter.
        /// </summary>
        public void SetSelectedCostumePart(ECostumeType costumeType, ECostumePart part) {
            switch (part) {
                case ECostumePart.Hat:
                    CostumeHat = costumeType;
                    break;
                case ECostumePart.Head:
                    CostumeHead = costumeType;
                    break;
                case ECostumePart.Top:
                    CostumeTop = costumeType;
                    break;
                case ECostumePart.Bottom:
                    CostumeBottom = costumeType;
                    break;
                case ECostumePart.Prop:
                    CostumeProp = costumeType;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(part), part, null);
            }
        }

        /// <summary>
        /// Only resets the part if it currently shows the given costume. With Hat set to a VIP hat,
        /// passing that hat resets Hat to DEFAULT_COSTUME and saves it. Any other selection is left
        /// alone and nothing is flagged.
        /// </summary>
        public void DeselectVipPart(ECostumeType vipCostumeType, ECostumePart part) {
            if (GetSelectedCostumePart(part) == vipCostumeType) {
                SetSelectedCostumePart(DEFAULT_COSTUME, part);
            }
        }

        public void Initialize() {
            // Reads straight into the fields, not the properties, so loading neither writes
            // storage nor flags for sync. A missing key yields the default costume.
            _costumeHat = (ECostumeType) (SecPlayerPrefs.SecurePlayerPrefs.GetInt("us.cmha", (int) DEFAULT_COSTUME));
            _costumeHead = (ECostumeType) (SecPlayerPrefs.SecurePlayerPrefs.GetInt("us.cmhd", (int) DEFAULT_COSTUME));
            _costumeTop = (ECostumeType) (SecPlayerPrefs.SecurePlayerPrefs.GetInt("us.cmt", (int) DEFAULT_COSTUME));
            _costumeBottom = (ECostumeType) (SecPlayerPrefs.SecurePlayerPrefs.GetInt("us.cmb", (int) DEFAULT_COSTUME));
            _costumeProp = (ECostumeType) (SecPlayerPrefs.SecurePlayerPrefs.GetInt("us.cmp", (int) DEFAULT_COSTUME));
        }
        /// <summary>
        /// Writes all five fields whether or not they changed, and does not set
        /// NeedUpdateServerModel.
        /// </summary>
        public void Persist() {
            SecPlayerPrefs.SecurePlayerPrefs.SetInt("us.cmha", (int)_costumeHat);
            SecPlayerPrefs.SecurePlayerPrefs.SetInt("us.cmhd", (int)_costumeHead);
            SecPlayerPrefs.SecurePlayerPrefs.SetInt("us.cmt", (int)_costumeTop);
            SecPlayerPrefs.SecurePlayerPrefs.SetInt("us.cmb", (int)_costumeBottom);
            SecPlayerPrefs.SecurePlayerPrefs.SetInt("us.cmp", (int)_costumeProp);
        }
    }
}
