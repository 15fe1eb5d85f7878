/*
 * Tracks a velocity for a debug ray and reacts when the fist collides with a cat part. A hit with
 * relative speed above 25 plays the punch sound at the camera. Any cat-part hit tells the parent
 * ScissorFist to retract at once, if the parent has been set.
 */
using UnityEngine;

public class ScissorFistCollision : MonoBehaviour
{
    private ScissorFist parentScissorFist = null;

    public float inheritPercent = 1f;

    private Vector3 lastPosition = Vector3.zero;
    private Vector3 velocity = Vector3.zero;

    void Update()
    {
        velocity = transform.position - lastPosition;
        lastPosition = transform.position;
        // Displacement divided by frame time gives velocity in units per second. It is used only
        // for the debug ray.
        velocity /= Time.deltaTime;

        Debug.DrawRay(transform.position, velocity, Color.red);
    }

    void OnCollisionEnter2D(Collision2D collisionInfo)
    {
        if (collisionInfo.collider.attachedRigidbody != null)
        {
            CatPart catPart = collisionInfo.collider.GetComponent<CatPart>();

            if (catPart)
            {
                if (collisionInfo.relativeVelocity.magnitude > 25f)
                {
                    SoundEffectManager.instance.PlayClip(SoundEffectManager.instance.punch, GameCamera.instance.transform.position);
                }

                if (parentScissorFist != null)
                {
                    parentScissorFist.Reset();
                }
            }
        }
    }

    public void SetParentScissorFist(ScissorFist newParent)
    {
        parentScissorFist = newParent;
    }
}
