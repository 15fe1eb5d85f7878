/*
 * Turns parts caught by two short rays along the object's up axis into burgers. Each frame, the
 * ray from the object's origin loosens the parts it hits and shoves them down. A parallel ray four
 * units to the right replaces each part it hits with a burger tinted by that part's roast level. A
 * body hit makes a large burger and switches the camera to its Win state; any other part makes a
 * small burger plus the drip and spray prefabs.
 */
using UnityEngine;

public class CatomizerOld : MonoBehaviour {
    public GameObject catBurgerPrefab;
    public Transform catBurgerSpawn;
    public GameObject bloodGoalDripPrefab;
    public GameObject bloodGoalSprayPrefab;

    private int kittenMask;
    private CameraFollow camera;

    void Awake() {
        // Layer mask with bits 8 and 9 set, so the raycasts only report colliders on those two
        // layers.
        kittenMask = (1 << 8) | (1 << 9);
        camera = Camera.main.GetComponent<CameraFollow>();
    }
	
	// Update is called once per frame
	void Update () {

        float sideOffset = 4f;

        // Adding and subtracting the position cancels out and leaves transform.up, a unit vector,
        // so with distance 4 each ray is 4 units long.
        Vector3 directRay = transform.position + transform.up - transform.position;
        Debug.DrawRay(transform.position, directRay * 4, Color.red);
        Debug.DrawRay(transform.position + transform.right * sideOffset, directRay * 4, Color.green);

        // Each hit part has its hinges released through explode and gets a large downward force;
        // the hit object needs KittyPart and Rigidbody2D components.
        RaycastHit2D[] hits = Physics2D.RaycastAll(transform.position, directRay, 4f, kittenMask);
        foreach (RaycastHit2D h in hits) {
            //then we need to find the KittenPart component of that GameObject
            KittyPart part = h.collider.gameObject.GetComponent<KittyPart>();
            part.explode();
            h.collider.GetComponent<Rigidbody2D>().AddForce(new Vector2(0, -10000));
        }


        hits = Physics2D.RaycastAll(transform.position + transform.right * sideOffset, directRay, 4f, kittenMask);
        foreach (RaycastHit2D h in hits) {

            KittyPart part = h.collider.gameObject.GetComponent<KittyPart>();
            // This is the percentage that KittyPart worked out in its last Update.
            float perc = part.getRoastedPercentage();

            GameObject burger;
            if(h.collider.gameObject.name == "body"){
                //Body, instantiate big cat burger
                burger = (GameObject)Instantiate(catBurgerPrefab, h.collider.gameObject.transform.position, Quaternion.identity);
                burger.name = "BigCatBurger";
                burger.layer = 10;
                if (camera != null) {
                    camera.setTarget(burger);
                    camera.setState(CameraFollow.GameStatesOld.Win);
                }
            } else {
                burger = (GameObject)Instantiate(catBurgerPrefab, h.collider.gameObject.transform.position, Quaternion.identity);
                float scaleVal = Random.Range(0.2f, 0.5f);
                burger.transform.localScale = new Vector3(scaleVal, scaleVal, scaleVal);
                burger.layer = 11;

                GameObject bloodDrip = (GameObject)Instantiate(bloodGoalDripPrefab, h.collider.gameObject.transform.position, bloodGoalDripPrefab.transform.rotation);
                GameObject bloodSpray = (GameObject)Instantiate(bloodGoalSprayPrefab, h.collider.gameObject.transform.position, bloodGoalSprayPrefab.transform.rotation);
            }

            // Lerp clamps its factor, so parts below 0.75 roasted stay white and those at 1 or
            // more get 0.1 grey; 0.875 gives factor 0.5 and 0.55 grey.
            float col = Mathf.Lerp(1f, 0.1f, (perc - 0.75f) / 0.25f);
            burger.GetComponent<Renderer>().material.color = new Color(col, col, col);

            Destroy(h.collider.gameObject);
        }
	}
}
