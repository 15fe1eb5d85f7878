/*
 * Shows a drag icon near the bottom-left corner in Editing state and lets the player drag new
 * copies of spawnablePrefab into the level. A click on its collider in Editing creates the copy
 * under the current level. The dragging flag then moves it to the snapped cursor every frame, and
 * the mouse release hands it to CameraFollow as the selected spawnable.
 */
using UnityEngine;

public class SpawnableIcon : MonoBehaviour {

    public GameObject spawnablePrefab;
    public GameObject icon;
    public GameObject text;

    private bool dragging;
    private CameraFollow camera;
    private LevelManagerOld manager;

    private Vector3 iconPosition = Vector3.zero;
    private Vector3 spawnablePosition = Vector3.zero;

    private Vector3 newPosition;
    private GameObject spawnable;

    // Use this for initialization
    void Start () {
        iconPosition.z = 1f;
        camera = Camera.main.GetComponent<CameraFollow>();
        manager = Camera.main.GetComponent<LevelManagerOld>();
    }
	
	// Update is called once per frame
	void Update () {
        float xPct = 1f / Camera.main.pixelWidth;
        float yPct = 1f / Camera.main.pixelHeight;
        // This puts the icon 48 pixels in from the left and bottom edges, at depth 1 in front of
        // the camera.
        iconPosition.x = 0f + (xPct * 48f);
        iconPosition.y = 0f + (yPct * 48f);
        transform.position = Camera.main.ViewportToWorldPoint(iconPosition);

        if (camera.getState() == CameraFollow.GameStatesOld.Editing) {
            icon.GetComponent<Renderer>().enabled = true;
            text.GetComponent<Renderer>().enabled = true;
        } else {
            icon.GetComponent<Renderer>().enabled = false;
            text.GetComponent<Renderer>().enabled = false;
        }

        if (Input.GetMouseButtonDown(0)) {
            RaycastHit rayHit;
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            // The click is checked with a 3D raycast; the icon only spawns in edit mode, where it
            // is shown.
            if (camera.getState() == CameraFollow.GameStatesOld.Editing && Physics.Raycast(ray, out rayHit, 100)) {
                if (rayHit.collider.gameObject == this.gameObject) {
                    dragging = true;
                    calculateNewPosition();
                    spawnable = (GameObject)(Instantiate(spawnablePrefab, newPosition, spawnablePrefab.transform.rotation));
                    spawnable.transform.parent = manager.getCurrentLevelTransform();
                }
            }
        }
        if (dragging) {
            // This also runs in the same frame as the click, so the copy is placed before the
            // release is checked.
            calculateNewPosition();
            spawnable.transform.position = newPosition;
        }

        // The release ends the drag whatever the state has become since it started.
        if(Input.GetMouseButtonUp(0) && dragging){
            dragging = false;
            camera.setSelectedSpawnable(spawnable);
        }
	}

    void calculateNewPosition(){
        spawnablePosition = Input.mousePosition;
        spawnablePosition.z = Camera.main.transform.position.z * -1f;
        newPosition = Camera.main.ScreenToWorldPoint(spawnablePosition);

        // The C# remainder keeps the sign of its left operand, so the snap to a 0.5 grid rounds
        // positives down and negatives toward zero: 1.3 becomes 1.0 and -1.3 becomes -1.0.
        newPosition.x = newPosition.x - (newPosition.x % .5f);
        newPosition.y = newPosition.y - (newPosition.y % .5f);
    }
}
