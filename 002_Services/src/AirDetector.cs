/*
 * Each frame, classifies the vehicle's contact from two partial wheel detectors and from whether
 * any body collider touches obstaclesMask, and publishes the result as flags for other components.
 * Only when both wheels are lifted and the body touches nothing does the vehicle count as fully
 * airing. In that case gravityScale is eased toward airingGravity according to the height above
 * the ground; every other state restores groundedGravity. Start caches the Rigidbody2D and
 * VehicleController from the same object, and the detectors and colliders are expected to be
 * assigned in the inspector.
 */
using UnityEngine;

public class AirDetector : MonoBehaviour
{
    [Tooltip("The maximum height the vehicle has to be above the ground in order to be 100% considered airing. At maximum value airing gravity is at full.")]
    public float maxJumpHeight;
    [Tooltip("The gravity with which the vehicle is when it's grounded.")]
    public float groundedGravity = 1f;
    [Tooltip("The gravity when the vehicle is at maximum jump height.")]
    public float airingGravity = .85f;

    public LayerMask obstaclesMask;

    public bool showDebugRays;

    [HideInInspector]
    public bool isAiring;
    [HideInInspector]
    public bool isPartiallyAiring;
    [HideInInspector]
    public bool isOneWheelGrounded;
    [HideInInspector]
    public bool isVehicleBodyTouchingGround;
    [HideInInspector]
    public bool isFrontWheelLifted;
    [HideInInspector]
    public bool isRearWheelLifted;

    [HideInInspector]
    public Rigidbody2D vehicleBody;
    public Collider2D[] bodyColliders;
    [HideInInspector]
    public VehicleController vehicleController;
    public PartialGroundDetector frontPartialDetector;
    public PartialGroundDetector rearPartialDetector;

    /// <summary>
    /// Only refreshed while the vehicle is fully airing.
    /// </summary>
    RaycastHit2D groundRaycast;

    void Start()
    {
        vehicleBody = GetComponent<Rigidbody2D>();
        vehicleController = GetComponent<VehicleController>();
    }
	
	void Update()
    {
        isFrontWheelLifted = !frontPartialDetector.IsOnGround();
        isRearWheelLifted = !rearPartialDetector.IsOnGround();
        // Called for its side effect: it refreshes isVehicleBodyTouchingGround before the branches
        // below read it, and its return value is ignored.
        CheckVehicleTouchingGround();
        if (isFrontWheelLifted && isRearWheelLifted && !isVehicleBodyTouchingGround)
        {
            //the vehicle is airing normaly
            isAiring = true;
            isPartiallyAiring = false;
            isOneWheelGrounded = false;
            SetAirSettings();
        }
        else if(isFrontWheelLifted && isRearWheelLifted && isVehicleBodyTouchingGround)
        {
            //the vehicle is on top of <something>
            isPartiallyAiring = true;
            isAiring = false;
            isOneWheelGrounded = false;
            ResetAirSettings();
        }
        else if(!isFrontWheelLifted && !isRearWheelLifted && isVehicleBodyTouchingGround)
        {
            //this is a normal state
            //both wheels are touching the ground
            isPartiallyAiring = false;
            isAiring = false;
            isOneWheelGrounded = false;
            ResetAirSettings();
        }
        else if(!isFrontWheelLifted && !isRearWheelLifted && !isVehicleBodyTouchingGround)
        {
            //this is a normal state
            //both wheels are touching the ground
            isPartiallyAiring = false;
            isAiring = false;
            isOneWheelGrounded = false;
            ResetAirSettings();
        }
        else if(isFrontWheelLifted && !isRearWheelLifted && isVehicleBodyTouchingGround)
        {
            isPartiallyAiring = false;
            isAiring = false;
            isOneWheelGrounded = false;
            ResetAirSettings();
        }
        else if(!isFrontWheelLifted && isRearWheelLifted && isVehicleBodyTouchingGround)
        {
            isPartiallyAiring = false;
            isAiring = false;
            isOneWheelGrounded = false;
            ResetAirSettings();
        }
        else if(!isFrontWheelLifted && isRearWheelLifted && !isVehicleBodyTouchingGround)
        {
            //stunt
            isPartiallyAiring = false;
            isAiring = false;
            isOneWheelGrounded = true;
            ResetAirSettings();
        }
        else if(isFrontWheelLifted && !isRearWheelLifted && !isVehicleBodyTouchingGround)
        {
            //Stunt
            isPartiallyAiring = false;
            isAiring = false;
            isOneWheelGrounded = true;
            ResetAirSettings();
        }
        else
        {
            print("Something else is happening when airing?");
            isPartiallyAiring = false;
            isAiring = false;
            isOneWheelGrounded = false;
            ResetAirSettings();
        }
	}

    /// <summary>
    /// Gravity moves from groundedGravity to airingGravity as the vehicle rises: with the defaults
    /// 1 and 0.85 and maxJumpHeight 10, ground 4 below gives a factor of 0.4 and gravity 0.94.
    /// </summary>
    void SetAirSettings()
    {
        groundRaycast = Physics2D.Raycast(vehicleBody.transform.position, Vector2.down, maxJumpHeight, obstaclesMask);
        // This stays at 1 when the raycast finds nothing, which gives the full airingGravity.
        float gravityLerpAmount = 1;

        if(groundRaycast.collider != null)
        {
            gravityLerpAmount = Mathf.Clamp01(groundRaycast.distance / maxJumpHeight);

            if (showDebugRays)
            {
                Debug.DrawRay(vehicleBody.transform.position, Vector2.down * groundRaycast.distance, Color.red);
            }
        }

        // A linear mix: a factor of 0, ground right below, gives groundedGravity, and a factor of
        // 1 gives airingGravity.
        vehicleBody.gravityScale = groundedGravity - ((groundedGravity - airingGravity) * gravityLerpAmount);

    }

    void ResetAirSettings()
    {
        vehicleBody.gravityScale = groundedGravity;
    }

    /// <summary>
    /// Stops at the first touching collider; an empty bodyColliders array yields false.
    /// </summary>
    bool CheckVehicleTouchingGround()
    {
        foreach(Collider2D col in bodyColliders)
        {
            if(Physics2D.IsTouchingLayers(col, obstaclesMask))
            {
                isVehicleBodyTouchingGround = true;
                return true;
            }
        }
        isVehicleBodyTouchingGround = false;
        return false;
    }
}
