using UnityEngine;

/// <summary>
/// The driver sitting in the vehicle. Leaving the run from the pause menu dismounts him, so the
/// cameras turn to him while the game-over overlay counts down.
/// </summary>
public class PlayerController : MonoBehaviour
{
    [SerializeField]
    private CameraZoom _cameraZoom;

    public void OnPauseExit()
    {
        MonoSingleton<CameraFollower>.Instance.OnPlayerDismount();
        _cameraZoom.PlayerDismounted();
    }
}
