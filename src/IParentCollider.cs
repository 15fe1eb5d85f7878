/*
 * Declares the Unity 2D collision enter, exit, stay and trigger-enter handler signatures for
 * implementers.
 */
using UnityEngine;

public interface IParentCollider
{
    void OnCollisionEnter2D(Collision2D collision);
    void OnCollisionExit2D(Collision2D collision);
    void OnCollisionStay2D(Collision2D collision);

    void OnTriggerEnter2D(Collider2D collider);
}
