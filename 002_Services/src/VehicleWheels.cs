using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The wheels of the vehicle this object belongs to.
/// </summary>
public class VehicleWheels : MonoBehaviour
{
    /// <summary>
    /// Every vehicle's stock wheel has this type, so it is the choice while none is saved (it sets no unlock bit).
    /// </summary>
    public const EWheelType defaultWheel = EWheelType.default_value;

    public List<VehicleWheelSetting> wheels;
}
