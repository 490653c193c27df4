/*
 * Forwards on-screen gas and brake button events to the vehicle's input receiver, holding back
 * presses while a demo level has not yet run and passing releases through unconditionally.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ButtonInputReceiver: MonoBehaviour
{
    private VehicleInputReciever vehicleInputReceiver;

    private void Start()
    {
        // Needs an object tagged Vehicle with a VehicleInputReciever to exist when the scene
        // starts.
        vehicleInputReceiver = GameObject.FindGameObjectWithTag("Vehicle").GetComponent<VehicleInputReciever>();
    }

    public void OnGasPressed()
    {
        // Default behaviour.
        if (DemoLevelManager.Instance == null)
        {
            vehicleInputReceiver.OnGasPressed();
            return;
        }

        // Block movement if the game has not started yet.
        if (!DemoLevelManager.Instance.InitialButtonPressedOnce && DemoLevelManager.HasRunOnce)
        {
            DemoLevelManager.Instance.CheckRightCircle();
            DemoLevelManager.Instance.InitialButtonPressedOnce = true;
        }

        if (DemoLevelManager.HasRunOnce)
        {
            vehicleInputReceiver.OnGasPressed();
        }
    }

    public void OnGasReleased()
    {
        // Unrestricted.
        vehicleInputReceiver.OnGasReleased();
    }

    public void OnBrakePressed()
    {
        // Default behaviour.
        if (DemoLevelManager.Instance == null)
        {
            vehicleInputReceiver.OnBrakePressed();
            return;
        }

        if (DemoLevelManager.HasRunOnce)
        {
            vehicleInputReceiver.OnBrakePressed();
        }
    }

    public void OnBrakeReleased()
    {
        // Unrestricted.
        vehicleInputReceiver.OnBrakeReleased();
    }

    public void Reset()
    {
        // Restores the normal time scale and physics step that the camera's dismount slowdown can
        // leave at zero, then reloads the current scene by name.
        Time.timeScale = 1;
        Time.fixedDeltaTime = 0.02f;

        // Reset the game and correct the debug values
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
}
