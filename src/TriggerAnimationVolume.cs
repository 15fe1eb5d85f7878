/*
 * On start, checks that the assigned volume is a trigger collider. It then adds a ChildCollider to
 * that volume with this object as its parent, and makes the volume ignore every non-trigger
 * collider under this object. When a collider enters, this object's Animator, if it has one,
 * receives the "Trigger" trigger. A volume that is not a trigger is only logged, and the setup is
 * skipped.
 */
using UnityEngine;

public class TriggerAnimationVolume : MonoBehaviour, IParentCollider
{
    public Collider2D triggerVolume;

    private Animator animator;

	void Start ()
    {
        if (triggerVolume != null)
        {
            if (!triggerVolume.isTrigger)
            {
                Debug.LogError("Trigger volume " + triggerVolume.name + " is not a trigger collider");
            }
            else
            {
                ChildCollider cc = triggerVolume.gameObject.AddComponent<ChildCollider>();
                cc.parent = this;

                Collider2D[] colliders = this.GetComponentsInChildren<Collider2D>();

                int i = 0;
                for(i = 0; i < colliders.Length; i++)
                {
                    if(!colliders[i].isTrigger)
                    {
                        Debug.Log("Ignoring Collision between " + triggerVolume + " and " + colliders[i]);
                        
                        // Ignoring collisions with the object's own solid colliders means only
                        // outside objects can set off the volume.
                        Physics2D.IgnoreCollision(triggerVolume, colliders[i]); 
                    }
                }
            }
        }

        animator = GetComponent<Animator>();
	}
	
	void Update ()
    {
	
	}


    public void OnTriggerEnter2D(Collider2D collider)
    {
        if(animator)
        {
            animator.SetTrigger("Trigger");
        }
    }

    public void OnCollisionEnter2D(Collision2D collision)
    {
    }

    public void OnCollisionExit2D(Collision2D collision)
    {

    }

    public void OnCollisionStay2D(Collision2D collision)
    {
    }
}
