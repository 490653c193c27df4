using UnityEngine;

/// <summary>
/// Turns the gas and brake buttons into the pedals of the vehicle's controller.
/// </summary>
[RequireComponent(typeof(VehicleController))]
public class VehicleInputReciever : MonoBehaviour
{
    private VehicleController _vehicleController;

    private void Awake()
    {
        _vehicleController = GetComponent<VehicleController>();
    }

    public void OnGasPressed()
    {
        _vehicleController.Throttle = 1f;
    }

    public void OnGasReleased()
    {
        _vehicleController.Throttle = 0f;
    }

    public void OnBrakePressed()
    {
        _vehicleController.Brake = 1f;
    }

    public void OnBrakeReleased()
    {
        _vehicleController.Brake = 0f;
    }
}
