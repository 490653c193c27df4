using UnityEngine;

/// <summary>
/// Compares the run's distance with the best of the scene's vehicle on the selected level.
/// </summary>
public class NewRecordDistance : MonoBehaviour
{
    public static bool isNewRecord;
    public static int vehicleBestDistance;

    private void Start()
    {
        EVehicleType vehicleType = GameObject.FindGameObjectWithTag("Vehicle").GetComponent<VehicleUpgradeManager>().VehicleType;
        vehicleBestDistance = GamePreferences.Instance.GetPersonalBestDistance(GameStateManager.Instance.SelectedLevel, vehicleType);
        isNewRecord = false;
    }

    private void Update()
    {
        // Only a strictly greater distance beats the record.
        isNewRecord = DistanceTracker.DistanceReached > vehicleBestDistance;
    }
}
