/*
 * Shows how far right the tagged vehicle has moved from where it stood at Start, as a localized
 * meter string.
 */
using TMPro;
using UnityEngine;

public class DistanceTracker : MonoBehaviour
{
    /// <summary>
    /// This value is static and reset in Start, so each level counts from zero.
    /// </summary>
    public static int DistanceReached;
    
    private Transform vehicle;
    private Vector3 origin;
    private TextMeshProUGUI text;

    void Start()
    {
        DistanceReached = 0;
        text = GetComponent<TextMeshProUGUI>();
        vehicle = GameObject.FindGameObjectWithTag("Vehicle").transform;
        origin = vehicle.position;
    }

    void Update()
    {
        int currentDistance = Mathf.RoundToInt((vehicle.position - origin).x);
        // The distance never decreases: negative offsets become 0, and moving back keeps the
        // maximum, so 40 followed by 35 stays 40.
        int newDistance = Mathf.Clamp(Mathf.Clamp(currentDistance, 0, int.MaxValue), DistanceReached, int.MaxValue);
        DistanceReached = newDistance;
        text.text = FormatDistanceText(newDistance);
    }
    
    public static string FormatDistanceText(int distance)
    {
        return distance.FormatToString() + LocalizationService.Instance.GetTextByKey("unit_meters");
    }
}
