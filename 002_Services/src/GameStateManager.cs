using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Keeps the level picked in the menu across scenes and moves between the garage and the level
/// scenes (named "Level" plus the level, e.g. "LevelDownhill").
/// </summary>
public class GameStateManager : MonoSingleton<GameStateManager>
{
    [SerializeField]
    private string _garageSceneName = "Garage";

    public ELevel SelectedLevel { get; private set; }

    /// <summary>The controller of the scene's vehicle (the object tagged "Vehicle").</summary>
    public VehicleController CurrentVehicleController
    {
        get { return GameObject.FindGameObjectWithTag("Vehicle").GetComponent<VehicleController>(); }
    }

    public void OnShowGarage(ELevel level)
    {
        SelectedLevel = level;
        SceneManager.LoadScene(_garageSceneName);
    }

    public void RestartLevel()
    {
        SceneManager.LoadScene("Level" + SelectedLevel);
    }

    public void OnExitToGarage()
    {
        SceneManager.LoadScene(_garageSceneName);
    }
}
