/*
 * Editor-created asset grouping the costume, paint job and wheel settings that make up the VIP
 * content set.
 */
using UnityEngine;

namespace ScriptableObjects
{
    [CreateAssetMenu(fileName = "VipPreferences", menuName = "ScriptableObjects/Vip Settings")]
    public class VipPreferences : ScriptableObject
    {
        public PlayerCostumeSetting VipCostume;
        public VehiclePaintJobSetting[] VipPaintJobs;
        public VehicleWheelSetting[] VipWheels;
    }
}
