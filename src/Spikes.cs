/*
 * When a body enters the trigger moving within 50 degrees of the spikes' downward direction at a
 * speed of at least 5, it is made kinematic, which freezes it in place.
 */
using UnityEngine;

public class Spikes : MonoBehaviour 
{
	void Start () 
    {
	
	}
	
	void Update () 
    {
	
	}

    void OnTriggerEnter2D(Collider2D collider)
    {
        Debug.DrawRay(collider.transform.position, collider.attachedRigidbody.velocity.normalized, Color.yellow, 10);
        Debug.DrawRay(collider.transform.position, -transform.up, Color.green, 10);

        float angle = Vector2.Angle(collider.attachedRigidbody.velocity, -transform.up);

        if (angle <= 50f)
        {
            float magnitude = collider.attachedRigidbody.velocity.magnitude;

            if (magnitude >= 5f)
            {
                collider.attachedRigidbody.isKinematic = true;
            }
        }
    }
}
