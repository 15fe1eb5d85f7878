using UnityEngine;

public class RotateAtSpeed : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // rotateSpeed is degrees per second on each axis, so it does not depend on frame rate.
        transform.Rotate(rotateSpeed * Time.deltaTime);
	}

    public Vector3 rotateSpeed;
}
