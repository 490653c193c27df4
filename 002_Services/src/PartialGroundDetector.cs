using UnityEngine;

/// <summary>
/// Tells whether one wheel's collider touches the ground layers.
/// </summary>
public class PartialGroundDetector : MonoBehaviour
{
    [SerializeField]
    private LayerMask _groundMask;

    private Collider2D _collider;

    private void Awake()
    {
        _collider = GetComponent<Collider2D>();
    }

    public bool IsOnGround()
    {
        return Physics2D.IsTouchingLayers(_collider, _groundMask);
    }
}
