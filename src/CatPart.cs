/*
 * Models one body part that browns as it is roasted and bleeds on hard impacts. Roast raises a
 * heat counter. Update turns that counter into a tint that fades from white to red and then to
 * dark grey, and at full roast it disables the part's hinges so the part detaches.
 * OnCollisionEnter2D measures each impact and, in rising speed tiers, asks BloodManager for
 * decals, spurts and flings. Start must run first, because it caches the hinges, rigidbody and
 * sprite and fixes the mass at 1.
 */
using UnityEngine;

public class CatPart : MonoBehaviour {

	public bool allowBloodStrings = false;

	public GameObject bloodSpurtPrefab;

	private HingeJoint2D[] hinges;

	private Rigidbody2D rigidbody;

	/// <summary>
	/// Roast adds 1 per call, so 2500 calls reach full roast.
	/// </summary>
	public float fullyRoasted = 2500f;

	private float roasted = 0f;
	private float roastedPercentage = 0f;

	private float colorPercent = 0f;

	private bool attached = true;

	private Vector3 startScale = Vector3.zero;

	private Color targetColor = Color.white;
	private Color currentColor = Color.white;

	private new Renderer renderer;

    private SpriteRenderer sprite;
	
	/// <summary>
	/// Builds up contact normals scaled by impact strength and decays each frame. Here it is only
	/// drawn as a debug ray.
	/// </summary>
	private Vector2 compressionVector = Vector3.zero;

	private float autoMass = 1f;

	// Use this for initialization
	void Start () {
		hinges = GetComponents<HingeJoint2D>();
		rigidbody = GetComponent<Rigidbody2D>();
		startScale = transform.localScale;
		renderer = GetComponentInChildren<Renderer>();

		if (!rigidbody.useAutoMass)
		{
			Debug.LogError("CatPart " + name + " does not have autoMass enabled in prefab.");
		}

		// The auto mass is read before auto mass is turned off, and the mass is then fixed at 1 so
		// every part weighs the same.
		autoMass = rigidbody.mass;
		rigidbody.useAutoMass = false;
		rigidbody.mass = 1f;

	    SpriteRenderer[] sprites = GetComponentsInChildren<SpriteRenderer>();

		if (sprites.Length > 1)
		{
			Debug.LogError("Cat part has too many sprites: " + name);
		}

	    // Its sortingOrder places the blood decals.
	    sprite = sprites[0];
	}

	// Update is called once per frame
	void Update () {
		roastedPercentage = roasted / fullyRoasted;

		// E.g. roasted 1250 gives 0.5, so the tint is (1, 0.5, 0.5). From 0.75 the tint is grey:
		// Lerp(1, 0.1, 0.75) gives 0.325. Lerp clamps values past 1 to 0.1.
		if (roastedPercentage < 0.75f)
		{
			float c = Mathf.Lerp(1f, 0f, roastedPercentage);
			targetColor = new Color(1f, c, c);
		}
		else
		{
		    float c = Mathf.Lerp(1f, 0.1f, roastedPercentage);
			targetColor = new Color(c, c, c);
		}

		
		if (renderer != null)
		{
			currentColor = renderer.material.color;
			if (currentColor != targetColor)
			{
				// The blend factor grows by 0.03 per second while the colours differ and resets
				// once they match. Because each blend starts from the current colour, the change
				// speeds up.
				renderer.material.color = Color.Lerp(currentColor, targetColor, colorPercent);
				colorPercent += 0.03f * Time.deltaTime;
			}
			else
			{
				colorPercent = 0f;
			}
		}

		if (roasted >= fullyRoasted && attached) {
			explode();
		}

		Debug.DrawRay(transform.position, compressionVector * 0.1f, Color.magenta);

		float magnitude = 5f;

		// At 60 fps this is about 0.917 per frame.
		float descrease = 1f - Time.deltaTime * magnitude;

		compressionVector.Scale(new Vector2(descrease, descrease));
	}

	public void explode()
	{
		// The flag makes the hinges switch off only once. Null entries are skipped.
		if (attached)
		{
			attached = false;
			for (int i = 0; i < hinges.Length; i++) {
				if (hinges[i] != null) {
					hinges[i].enabled = false;
				}
			}
		}
	}

	public void Roast(){
		roasted += 1;
	}

	public float GetRoastedPercent(){
		return roasted / fullyRoasted;
	}

	private void OnCollisionEnter2D(Collision2D collisionInfo)
	{
		if (rigidbody != null)
		{
			// With the mass at 1 this is the relative speed. The tiers run on it for each contact:
			// above 20 a decal, above 27 also spurts and an optional string, and at 50 or more a
			// fling. E.g. a speed of 30 gives a decal and spurts but no fling.
			float velocityMagnitude = collisionInfo.relativeVelocity.magnitude * rigidbody.mass;

			int i = 0;

			for (i = 0; i < collisionInfo.contacts.Length; i++)
			{
				Vector2 roastedVelocityVector = collisionInfo.contacts[i].normal * velocityMagnitude;
				compressionVector += roastedVelocityVector;

				

				if (velocityMagnitude > 27f)
				{
				    GameObject bloodSpurt = SpawnBlood(collisionInfo.contacts[i].point, velocityMagnitude * 0.4f);
				    // One spurt follows the relative velocity at 40% of the impact speed. The
				    // other follows the contact normal at 20%.
				    bloodSpurt.transform.LookAt(bloodSpurt.transform.position + (Vector3)collisionInfo.relativeVelocity.normalized, Vector3.up);

				    bloodSpurt = SpawnBlood(collisionInfo.contacts[i].point, velocityMagnitude * 0.2f);
				    bloodSpurt.transform.LookAt(bloodSpurt.transform.position + (Vector3)collisionInfo.contacts[i].normal, Vector3.up);

				    if (allowBloodStrings)
					{
						Debug.DrawRay(collisionInfo.contacts[i].point, collisionInfo.contacts[i].normal * velocityMagnitude * 0.1f, Color.red, 1f);
						BloodManager.instance.SpawnBloodString(transform, collisionInfo.collider.transform,
							transform.InverseTransformPoint(collisionInfo.contacts[i].point), collisionInfo.collider.transform.InverseTransformPoint(collisionInfo.contacts[i].point));
					}
				}

				if (velocityMagnitude > 20f)
				{
					Vector3 toConvertLocal = transform.InverseTransformPoint(collisionInfo.contacts[i].point);

					BloodManager.instance.AttachBloodDecal(transform, toConvertLocal, sprite.sortingOrder);
				}

				if (velocityMagnitude >= 50f)
				{
					BloodManager.instance.SpawnBloodFling(transform.position, collisionInfo.contacts[i].normal * 2f);
				}
			}
		}
	}

    private GameObject SpawnBlood(Vector3 spawnPos, float speed)
    {
        GameObject bloodSpurt = (GameObject)Instantiate(bloodSpurtPrefab, spawnPos, Quaternion.identity);
        bloodSpurt.GetComponent<ParticleSystem>().startSpeed = speed;

        return bloodSpurt;
    }
}
