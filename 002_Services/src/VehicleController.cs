using UnityEngine;

/// <summary>
/// Drives the vehicle's body: each physics step the gas pushes it forward and the brake backward,
/// up to the top speed.
/// </summary>
[RequireComponent(typeof(Rigidbody2D))]
public class VehicleController : MonoBehaviour
{
    [SerializeField]
    private float _acceleration = 10f;
    [SerializeField]
    private float _maxSpeed = 30f;

    private Rigidbody2D _body;

    /// <summary>Gas pedal, 0 to 1.</summary>
    public float Throttle { get; set; }

    /// <summary>Brake pedal, 0 to 1.</summary>
    public float Brake { get; set; }

    private void Awake()
    {
        _body = GetComponent<Rigidbody2D>();
    }

    private void FixedUpdate()
    {
        Vector2 velocity = _body.velocity;
        velocity.x = Mathf.Clamp(velocity.x + (Throttle - Brake) * _acceleration * Time.fixedDeltaTime, -_maxSpeed, _maxSpeed);
        _body.velocity = velocity;
    }
}
