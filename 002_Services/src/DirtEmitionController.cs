/*
 * Keeps a particle emitter under a wheel and switches its emission rate between emissionRate and
 * zero. Initialize must run before the first Update, because Update reads the wheel and its
 * collider.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class DirtEmitionController : MonoBehaviour
{
    public LayerMask groundMask;
    public Transform wheel;
    public float emissionRate;

    private CircleCollider2D wheelCollider;
    private ParticleSystem particles;
    private ParticleSystem.EmissionModule emission;

    public void Initialize(Transform wheelTransform, CircleCollider2D circleCollider)
    {
        wheelCollider = circleCollider;
        wheel = wheelTransform;
        emission = GetComponent<ParticleSystem>().emission;
        particles = GetComponent<ParticleSystem>();
    }

    private void Update()
    {
        // The offset is the collider's radius applied straight down the world Y axis, whatever the
        // wheel's rotation.
        transform.position = new Vector3(wheel.position.x, wheel.position.y - wheelCollider.radius, wheel.position.z);
    }

    public void Emit()
    {
        emission.rateOverTime = new ParticleSystem.MinMaxCurve(emissionRate);
    }

    public void Stop()
    {
        emission.rateOverTime = new ParticleSystem.MinMaxCurve(0);
    }
}
