using UnityEngine;

public class RotateAround : MonoBehaviour {
    public Vector3 rotate;
    public float angleSpeed = 1.0f;
    // Update is called once per frame
    void Update () {
        // Turns angleSpeed degrees every frame, so the speed depends on the frame rate.
        transform.Rotate(rotate, angleSpeed);
	}
}
