/*
 * Counts time down each frame and destroys its object once it reaches zero.
 */
using UnityEngine;

public class DestroyAfterTime : MonoBehaviour {

    public float time = 1;

	void Start () {
		
	}

	void Update () {
        time -= Time.deltaTime;
        if (time <= 0)
            Destroy(gameObject);
	}
}
