using UnityEngine;

/// <summary>
/// The camera the game-over screenshot is taken with, and the screenshot's size.
/// </summary>
public class ScreenshotCameraController : MonoSingleton<ScreenshotCameraController>
{
    [SerializeField]
    public int _ScreenshotWidth = 1024;
    [SerializeField]
    public int _ScreenshotHeight = 512;

    public Camera ControlledCamera_ { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        ControlledCamera_ = GetComponent<Camera>();
    }
}
