/*
 * Sets this Rigidbody2D's center of mass from a marker's local position.
 */
using UnityEngine;

public class CenterOfMassController : MonoBehaviour {

    public Transform position;
    private void Start()
    {
        GetComponent<Rigidbody2D>().centerOfMass = position.localPosition;
    }
}
