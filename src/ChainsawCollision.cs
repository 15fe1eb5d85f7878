/*
 * Plays the chainsaw one-shot at the camera's position whenever this collider hits something
 * attached to a rigidbody.
 */
using UnityEngine;


public class ChainsawCollision : MonoBehaviour {

    private void OnCollisionEnter2D(Collision2D collisionInfo)
    {
        if(collisionInfo.collider.attachedRigidbody != null)
        {
            SoundEffectManager.instance.PlayClip(SoundEffectManager.instance.chainsawOneShot, GameCamera.instance.transform.position);
        }
    }
}
