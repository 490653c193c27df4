/*
 * Drives the vehicle virtual camera's field of view and horizontal framing from vehicle speed on
 * each physics step. After dismount it eases the player camera toward a fixed zoom instead. The
 * collectable camera copies the active field of view every step so both renders stay matched.
 */
using Cinemachine;
using UnityEngine;

public class CameraZoom : MonoBehaviour
{
    public Camera mainCamera;
    public Camera collectableCamera;
    public CameraFollower cameraFollower;

    private CinemachineVirtualCamera vehicleCamera;
    private CinemachineVirtualCamera playerCamera;

    public float minOrtho;
    public float maxOrtho;
    public float lerpFactor;
    public float speedProgression;

    public float maxJumpHeight;
    public float jumpHeightOffset;
    public LayerMask groundMask;
    public float height;

    public float playerDismountOrthoZoom;
    public bool isPlayerDismounted;

    public SpeedOrthoPair[] speedOrthoGates;

    public float minScreenPositionX;
    public float maxScreenPositionX;
    public float screenPositionDamping;
    private float speedProgressionDamped;

    private Rigidbody2D vehicleBody;
    public float vehicleSpeed;
    public float speedTargetOrtho;
    public float maxVehicleSpeed;

    private CinemachineFramingTransposer framingTransposer;

    private void Start()
    {
        vehicleCamera = cameraFollower.VehicleVCam;
        playerCamera = cameraFollower.PlayerVCam;

        // Starts the lens at minOrtho, the value used at zero speed.
        vehicleCamera.m_Lens.FieldOfView = minOrtho;

        vehicleBody = GameObject.FindGameObjectWithTag("Vehicle").GetComponent<Rigidbody2D>();
        var upgradeManager = vehicleBody.GetComponent<VehicleUpgradeManager>();
        // maxVehicleSpeed comes from the upgrade manager on the vehicle object and sets the speed
        // at which the zoom saturates.
        maxVehicleSpeed = upgradeManager.GetMaxVehicleSpeed();

        framingTransposer = vehicleCamera.GetCinemachineComponent<CinemachineFramingTransposer>();
    }

    private void FixedUpdate()
    {
        if (isPlayerDismounted)
        {
            // Each step closes lerpFactor of the remaining gap; with lerpFactor 0.1, a gap of 10
            // shrinks to 9.
            playerCamera.m_Lens.FieldOfView += (playerDismountOrthoZoom - playerCamera.m_Lens.FieldOfView) * lerpFactor;
            collectableCamera.fieldOfView = mainCamera.fieldOfView;
            return;
        }

        vehicleSpeed = vehicleBody.velocity.magnitude;
        float normalizedSpeed = Mathf.Clamp01(Mathf.Abs(vehicleSpeed) / maxVehicleSpeed);
        // Example: minOrtho 60, maxOrtho 80 and speed 15 with a max of 30 give 0.5 and a target of
        // 70. Faster speeds clamp to 80.
        speedTargetOrtho = minOrtho + (maxOrtho - minOrtho) * normalizedSpeed;

        float dest = speedTargetOrtho;
        // A zero maxVehicleSpeed at rest gives 0/0, so a NaN target falls back to minOrtho.
        if (float.IsNaN(dest))
        {
            dest = minOrtho;
        }

        vehicleCamera.m_Lens.FieldOfView += (dest - vehicleCamera.m_Lens.FieldOfView) * lerpFactor;
        collectableCamera.fieldOfView = vehicleCamera.m_Lens.FieldOfView;

        // World X damping.
        speedProgressionDamped += (normalizedSpeed - speedProgressionDamped) * screenPositionDamping;
        // Framing moves from minScreenPositionX toward maxScreenPositionX as the damped speed
        // ratio rises from 0 to 1.
        framingTransposer.m_ScreenX = minScreenPositionX + (maxScreenPositionX - minScreenPositionX) * speedProgressionDamped;
    }

    public void PlayerDismounted()
    {
        isPlayerDismounted = true;
    }

    public float GetNormalizedOrtho()
    {
        return ((vehicleCamera.m_Lens.FieldOfView) - minOrtho) / (maxOrtho - minOrtho);
    }

    [System.Serializable]
    public class SpeedOrthoPair
    {
        public float speed;
        public float ortho;
    }
}
