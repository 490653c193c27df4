using UnityEngine;

public class Rotate : MonoBehaviour {

    Vector3 angle;
	// Use this for initialization
	void Start () {
        angle = transform.eulerAngles;
    }
	
	// Update is called once per frame
	void Update () {
        // Spins 100 degrees per second around y: at 60 fps that is about 1.67 per frame, a full
        // turn in 3.6 s.
        angle.y += Time.deltaTime * 100f;
        transform.eulerAngles = angle;
    }
}
