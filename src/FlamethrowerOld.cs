/*
 * While Space is held, pushes and roasts every collider on layers 8 and 9 within 8 units along the
 * object's up axis, and turns on the child particle emission, which is off otherwise.
 */
using UnityEngine;

public class FlamethrowerOld : MonoBehaviour {

    public float powerMultiplier = 1f;

    private int kittenMask;
    private ParticleSystem particles;

    void Awake() {
        kittenMask = (1 << 8) | (1 << 9);
        particles = GetComponentInChildren<ParticleSystem>();
        particles.enableEmission = false;
    }

    // Update is called once per frame
    void FixedUpdate() {
        if (Input.GetKey(KeyCode.Space)) {
            // The debug ray is drawn from the particle system, but the cast starts at this
            // object's origin.
            Vector3 directRay = particles.transform.position + transform.up - particles.transform.position;
            Debug.DrawRay(particles.transform.position, directRay * 8, Color.red);

            RaycastHit2D[] hits = Physics2D.RaycastAll(transform.position, directRay, 8f, kittenMask);
            foreach (RaycastHit2D h in hits) {
                // Force falls off with distance: 100 times powerMultiplier over the distance, so a
                // hit 2 units away with multiplier 1 gets 50.
                float force = 100f * powerMultiplier / Vector3.Distance(h.collider.transform.position, transform.position);
                h.collider.GetComponent<Rigidbody2D>().AddForce(transform.up * force);

                KittyPart part = h.collider.gameObject.GetComponent<KittyPart>();
                if (part != null) {
                    part.roast();
                }
            }
            particles.enableEmission = true;
        } else {
            particles.enableEmission = false;
        }
    }
}
