/*
 * Forwards this object's collision enter, exit and stay callbacks and its trigger enter callback
 * to the assigned parent; parent must be set before any contact.
 */
using UnityEngine;

public class ChildCollider : MonoBehaviour {

	public IParentCollider parent;

	void OnCollisionEnter2D (Collision2D collision)
	{
		parent.OnCollisionEnter2D (collision);
	}

	void OnCollisionExit2D (Collision2D collision)
	{
		parent.OnCollisionExit2D (collision);
	}

	void OnCollisionStay2D (Collision2D collision)
	{
		parent.OnCollisionStay2D (collision);
	}
		
	void OnTriggerEnter2D (Collider2D collider)
	{
		parent.OnTriggerEnter2D (collider);
	}
}
