/*
 * Drives a spring-loaded fist that punches along its local right axis when a cat part comes into
 * range. Update casts a ray each frame. Once a punch is scheduled, the spring is extended for a
 * short window, and about a second later it is pulled back to its contracted length. While the
 * level is being edited, the fist is frozen at its start position. The child ScissorFistCollision
 * is linked to this component in Start so that hitting a cat retracts the fist straight away.
 */
using UnityEngine;

public class ScissorFist : PlaceableTool
{
    public SpringJoint2D spring;
    public SliderJoint2D slider;
    public Rigidbody2D fistRigidbody;

    private int kittenMask;

    private float punchTime;
    private float lastPunchTime;
    private bool punch;
    private bool reset;
    private float lastResetTime;
    private bool locked;

    public float contractedDistance = 5f;
    public float extendDistance = 15f;

    private Vector3 startPosition = Vector3.zero;

	void Start ()
    {
        // A fixed layer mask that limits the raycast to certain layers.
        kittenMask = 768;

        startPosition = fistRigidbody.transform.localPosition;

        ScissorFistCollision scissorFistCollision = this.GetComponentInChildren<ScissorFistCollision>();
        scissorFistCollision.SetParentScissorFist(this);
	}

	void Update ()
    {
        // The position terms cancel out, so the ray simply points along transform.right.
        Vector3 rayDir = transform.position + transform.right - transform.position;
        RaycastHit2D[] raycastHits = Physics2D.RaycastAll(transform.position, rayDir, extendDistance, kittenMask);

        int numHits = 0;

        foreach(RaycastHit2D hit in raycastHits)
        {
            CatPart catPart = hit.collider.gameObject.GetComponent<CatPart>();

            if(catPart != null)
            {
                numHits++;
            }
        }

        if (numHits > 0)
        {
            // Both checks mean more than 0.5 seconds have passed since the last retract and the
            // last punch. A new punch is scheduled 0.1 seconds ahead. For example, a cat seen at t
            // = 2.0 schedules the punch for t = 2.1.
            bool justReset = (Time.time - lastResetTime > 0.5f);
            bool justPunched = (Time.time - lastPunchTime > 0.5f);

            if (!punch && justReset && justPunched)
            {
                punch = true;
                punchTime = Time.time + 0.1f;
            }
        }

        // The spring stays extended from punchTime until 0.1 seconds after it. lastPunchTime
        // updates on every frame of that window, so in the example the punch ends at 2.2.
        if(LevelManager.instance.state == GameStates.Playing && Time.time - punchTime >= 0f && punch)
        {
            spring.distance = extendDistance;
            spring.GetComponent<Rigidbody2D>().WakeUp();

            lastPunchTime = Time.time;

            if (Time.time - punchTime >= 0.1f)
            {
                punch = false;
                reset = false;
            }
        }

        // Retracts one second after the last extended frame, at about t = 3.2 in the example. The
        // reset flag stops this from repeating every frame.
        if (Time.time - lastPunchTime >= 1f && !reset)
        {
            Reset();
        }

        if (LevelManager.instance.state == GameStates.Editing && !locked)
        {
            Lock();
        }
        if (LevelManager.instance.state == GameStates.Playing && locked)
        {
            Unlock();
        }
	}

    public void Reset()
    {
        spring.distance = contractedDistance;
        spring.GetComponent<Rigidbody2D>().WakeUp();

        reset = true;
        lastResetTime = Time.time;
    }

    private void Lock()
    {
        Debug.Log("Lock");
        fistRigidbody.isKinematic = true;
        // The fist is made kinematic before it snaps back to its start position, so physics cannot
        // move it while the level is edited.
        fistRigidbody.transform.localPosition = startPosition;
        locked = true;
    }

    private void Unlock()
    {
        Debug.Log("Unlock");
        fistRigidbody.isKinematic = false;
        locked = false;
    }

    void OnDrawGizmos()
    {
        if (!Application.isPlaying)
        {
            Gizmos.color = Color.white;
            Gizmos.DrawLine(transform.position, transform.position + transform.right * 15f);
        }
    }
}
