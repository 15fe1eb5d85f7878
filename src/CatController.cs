/*
 * Keeps a ragdoll cat of child parts frozen until play mode starts, then lets it fall and counts
 * full flips of the body to show popup text. Start collects the child colliders, stops them from
 * colliding with one another, records the starting body angle, freezes every part and raises the
 * hinge break force. The PlayModeStart event, subscribed in OnEnable, calls UnlockPositions to
 * make the parts physical again. Each frame Update adds up the body's z rotation and announces
 * front and back flips. HideRenderers and ShowRenderers switch the sprite renderers collected in
 * Start.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class CatController : MonoBehaviour {

	public GameObject head;
	public GameObject body;
	public GameObject tail;
	
	private CatPart[] catParts;

	private Collider2D[] colliders;
	private bool positionsLocked;

    private SpriteRenderer[] spriteRenderers;

    private float lastBodyRotation = 0f;
    private float accumulatedRotation = 0f;
    private int consecutiveFrontFlips = 0;
    private int consecutiveBackFlips = 0;
    private int totalFlips = 0;

    private bool achievementDisplayed = false;

    private void OnEnable()
    {
		EventManager.StartListening(GameEvent.PlayModeStart, UnlockPositions);
    }

	private void OnDisable()
	{
		EventManager.StopListening(GameEvent.PlayModeStart, UnlockPositions);
	}

	void Start () {
		catParts = GetComponentsInChildren<CatPart>();
		colliders = GetComponentsInChildren<Collider2D>();
	    
	    int i = 0;
		int j = 0;
		// Every pair of child colliders, including each with itself, is set to ignore each other,
		// so the parts only collide with other objects.
		for (i = 0; i < colliders.Length; i++)
		{
			for (j = 0; j < colliders.Length; j++)
			{
				Physics2D.IgnoreCollision(colliders[i], colliders[j]);
			}
		}

		if (body == null)
		{
			Debug.LogError("Cat does not have a body object defined.");
		}
		else
		{
			// Seeds the previous angle so the first Update adds no rotation.
			lastBodyRotation = body.transform.rotation.eulerAngles.z;

		}

		LockPositions();

	    HingeJoint2D[] hinges = GetComponentsInChildren<HingeJoint2D>();
	    for (i = 0; i < hinges.Length; i++)
	    {
		    hinges[i].breakForce = 100000f;
	    }

        // Passing false leaves out renderers on inactive objects, so Hide and Show never touch
        // them.
        spriteRenderers = GetComponentsInChildren<SpriteRenderer>(false);
    }

	public void LockPositions()
	{
		int i;
		for (i = 0; i < colliders.Length; i++)
		{
			colliders[i].attachedRigidbody.isKinematic = true;
		}
		positionsLocked = true;

	}

	/// <summary>
	/// Unlocks all the cat's rigidbodies
	/// and makes 'em flop
	/// </summary>
	public void UnlockPositions()
	{
		int i;
		for (i = 0; i < colliders.Length; i++)
		{
			colliders[i].attachedRigidbody.isKinematic = false;
			// Each part gets an impulse with a random sideways part in [-1, 1] and a fixed
			// downward part of 5.
			colliders[i].attachedRigidbody.AddForce(new Vector2(UnityEngine.Random.Range(-1f, 1f), -5f), ForceMode2D.Impulse);
		}
		positionsLocked = false;
	}

	// Update is called once per frame
	void Update ()
	{
        if (body != null)
        {
	        float currentRotation = body.transform.rotation.eulerAngles.z;

	        // DeltaAngle gives the shortest signed step from current to last, in [-180, 180], so
	        // wrapping past 0 counts as a small turn; e.g. last 10 and current 350 give +20. A
	        // clockwise turn, with z falling, adds a positive amount.
	        float diff = Mathf.DeltaAngle(currentRotation, lastBodyRotation);

	        accumulatedRotation += diff;

	        lastBodyRotation = currentRotation;
        }
        
		
		// A flip in one direction resets the streak in the other. The first flip in a streak has
		// no suffix and the second shows " x 2". The accumulator goes back to zero, so any turn
		// beyond 360 is dropped.
		if (accumulatedRotation <= -360.0f)
		{
			Debug.Log("Backflip");
			consecutiveFrontFlips = 0;
			string log = consecutiveBackFlips > 0 ? " x " + (consecutiveBackFlips + 1) : string.Empty;
			CanvasHandler.instance.PopupText("BACKFLIP" + log);
			consecutiveBackFlips++;
			totalFlips++;
			accumulatedRotation = 0f;
		}

		if (accumulatedRotation >= 360f)
		{
			Debug.Log("Frontflip");
			consecutiveBackFlips = 0;
			string log = consecutiveFrontFlips > 0 ? " x " + (consecutiveFrontFlips + 1) : string.Empty;
			CanvasHandler.instance.PopupText("FRONTFLIP" + log);
			consecutiveFrontFlips++;
			totalFlips++;
			accumulatedRotation = 0f;
		}

		// Shown once, after five flips in any mix of directions.
		if (!achievementDisplayed && totalFlips >= 5)
		{
			CanvasHandler.instance.PopupText("ACHIEVEMENT: 5 FLIPS");
			achievementDisplayed = true;
		}
	}

    public void HideRenderers()
    {
        int i;
        for (i = 0; i < spriteRenderers.Length; i++)
        {
            spriteRenderers[i].enabled = false;
        }
    }

    public void ShowRenderers()
    {
        int i;
        for (i = 0; i < spriteRenderers.Length; i++)
        {
            spriteRenderers[i].enabled = true;
        }
    }

}
