using UnityEngine;

public class ConveyorMover : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // Works out to transform.up.
        Vector3 directRay = transform.position + transform.up - transform.position;
        Debug.DrawRay(transform.position, directRay * 15, Color.yellow);

        // No layer mask here, so colliders without a Rigidbody2D, such as the belt itself, are
        // hit too and skipped.
        RaycastHit2D[] hits = Physics2D.RaycastAll(transform.position, directRay, 16f);
        foreach(RaycastHit2D h in hits){
            if (h.collider.GetComponent<Rigidbody2D>() == null){
                continue;
            }
            // Sets the horizontal speed to -10 and keeps the vertical speed, so bodies still fall
            // while on the belt.
            h.collider.GetComponent<Rigidbody2D>().velocity = new Vector2(-10f, h.collider.GetComponent<Rigidbody2D>().velocity.y);
        }
	}
}
