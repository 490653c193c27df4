using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The paint jobs of the vehicle this object belongs to.
/// </summary>
public class VehiclePaintJobs : MonoBehaviour
{
    public List<VehiclePaintJobSetting> paintJobs;
}
