using UnityEngine;

/// <summary>
/// The garage spot showing the vehicle being customized.
/// </summary>
public class VehicleSpot : MonoBehaviour
{
    public GameObject vehicle;
}
