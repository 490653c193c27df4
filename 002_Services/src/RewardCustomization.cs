using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a customization reward inside a reward slot: the icon of the costume part, wheel or paint
/// job a chest gives.
/// </summary>
public class RewardCustomization : MonoBehaviour
{
    [SerializeField] private Image icon;
    [SerializeField] private Sprite paintJobIcon;

    /// <summary>
    /// One customization item a chest can give: a costume part of a costume, or a paint job or
    /// wheel of a vehicle.
    /// </summary>
    public class CustomizationRewardMeta
    {
        public enum RewardType
        {
            HAT,
            HEAD,
            TOP,
            BOTTOM,
            PROP,
            PAINT_JOB,
            WHEEL
        }

        public RewardType rewardType;
        public PlayerCostumeSetting costume;
        public VehiclePaintJobSetting paintJob;
        public VehicleWheelSetting wheel;
        public EVehicleType vehicleId;

        public CustomizationRewardMeta(RewardType rewardType, PlayerCostumeSetting costume)
        {
            this.rewardType = rewardType;
            this.costume = costume;
        }

        public CustomizationRewardMeta(RewardType rewardType, VehiclePaintJobSetting paintJob, EVehicleType vehicleId)
        {
            this.rewardType = rewardType;
            this.paintJob = paintJob;
            this.vehicleId = vehicleId;
        }

        public CustomizationRewardMeta(RewardType rewardType, VehicleWheelSetting wheel, EVehicleType vehicleId)
        {
            this.rewardType = rewardType;
            this.wheel = wheel;
            this.vehicleId = vehicleId;
        }
    }

    /// <summary>
    /// A top shows its torso and a bottom its bottom piece; paint jobs have no sprite of their own
    /// and share one icon.
    /// </summary>
    public void Show(CustomizationRewardMeta meta)
    {
        gameObject.SetActive(true);
        switch (meta.rewardType)
        {
            case CustomizationRewardMeta.RewardType.HAT:
                icon.sprite = meta.costume._Hat;
                break;
            case CustomizationRewardMeta.RewardType.HEAD:
                icon.sprite = meta.costume._Head;
                break;
            case CustomizationRewardMeta.RewardType.TOP:
                icon.sprite = meta.costume._Torso;
                break;
            case CustomizationRewardMeta.RewardType.BOTTOM:
                icon.sprite = meta.costume._Bottom;
                break;
            case CustomizationRewardMeta.RewardType.PROP:
                icon.sprite = meta.costume._Prop;
                break;
            case CustomizationRewardMeta.RewardType.WHEEL:
                icon.sprite = meta.wheel._Sprite;
                break;
            default:
                icon.sprite = paintJobIcon;
                break;
        }
    }
}
