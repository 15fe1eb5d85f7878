using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pushes bodies touching an animated object along with its movement, so animated platforms carry
/// loose objects.
/// </summary>
public class PhysicsFromAnimation : MonoBehaviour, IParentCollider {
	
	public bool drawDebugLines = false;
	
	List<Rigidbody2D> touchingBodies;
	List<Vector3> previousPosition;
	List<float> timeSinceCollision;
	public float inheritMultiplier = 1500;
	
	// Use this for initialization
	void Start () {
		
		// These three lists run in parallel and share indices; every add and remove must touch all
		// three.
		touchingBodies = new List<Rigidbody2D>();
		previousPosition = new List<Vector3>();
		timeSinceCollision = new List<float>();
		
		Animator anim = GetComponent<Animator>();
		if (anim){
			// The animation steps with physics, so movement lines up with the force.
			anim.updateMode = AnimatorUpdateMode.AnimatePhysics;
		}
		
		//Set up the IParentCollider components on the children
		Rigidbody2D[] childBodies = GetComponentsInChildren<Rigidbody2D>();
		for (int n = 0; n < childBodies.Length; n++){
			ChildCollider cc = childBodies[n].gameObject.GetComponent<ChildCollider>();
			// Child bodies forward their collisions here. A ChildCollider that already exists
			// keeps its own parent.
			if (!cc){
				cc = childBodies[n].gameObject.AddComponent<ChildCollider>();
				cc.parent = this;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		//Apply additional force here depending on velocity
		
		int i = 0;
		List<int> toRemove = new List<int>();
		
		for (i = 0; i < touchingBodies.Count; i++){
			if (touchingBodies[i] == null){
				//the object has been deleted
				toRemove.Add(i);
				continue;
			}
			// A body counts as touching for 0.1 seconds after its last collision enter.
			if (timeSinceCollision[i] > .1f){
				//The time since the last collision is too long
				toRemove.Add(i);
				continue;
			}
			
			//the collider still exists
			Vector3 prevPos = previousPosition[i];
			Vector3 curPos = transform.position;
			
			// How far the animated object moved since the last frame. The push is this distance
			// times inheritMultiplier, so 0.01 at 1500 gives 15.
			Vector3 dir = curPos - prevPos;
			
			Debug.DrawRay(touchingBodies[i].transform.position, dir, Color.red);

			previousPosition[i] = curPos;
			
			timeSinceCollision[i] += Time.deltaTime;

            

			//Inherit the velocity
			touchingBodies[i].AddForce(dir * inheritMultiplier);
			
			if (drawDebugLines){
				Debug.DrawRay(touchingBodies[i].transform.position, Vector3.right * 3, Color.red); //add the x
				Debug.DrawRay(touchingBodies[i].transform.position, Vector3.up * 3, Color.green);//add the y
				Debug.DrawRay(touchingBodies[i].transform.position, Vector3.left * 3, Color.blue);//add the -x
				Debug.DrawRay(touchingBodies[i].transform.position, Vector3.down * 3, Color.yellow);//add the -y
			}
		}
		
		// Removes back to front so the earlier indices stay valid.
		for (i = toRemove.Count - 1; i >= 0; i--){
			touchingBodies.RemoveAt(toRemove[i]);
			previousPosition.RemoveAt(toRemove[i]);
			timeSinceCollision.RemoveAt(toRemove[i]);
		}
		
	}
	
	//set a timer for this body
	public void OnCollisionEnter2D(Collision2D collision){
		
		// A collider without a Rigidbody2D gives a null rigidbody: there is no body to push.
		if (collision.rigidbody == null){
			return;
		}
		if (!touchingBodies.Contains(collision.rigidbody)){
			//Body was not previously collided with
			touchingBodies.Add(collision.rigidbody);
			previousPosition.Add(transform.position);
			timeSinceCollision.Add(0f);
		} else {
			//Body was already collided with
			int index = touchingBodies.IndexOf(collision.rigidbody);
			//We just need to reset it's timer
			timeSinceCollision[index] = 0f;
		}
		
	}
	
	public void OnCollisionExit2D(Collision2D collision){
	}
	
	public void OnCollisionStay2D(Collision2D collision){
	}

    public void OnTriggerEnter2D(Collider2D collider) { }
}
