/*
 * Places a copy of spawnablePrefab under the current level at the cursor, moves it while the
 * pointer drags, and passes it to the camera as the selection on release. PointerDown must run
 * first, since it creates the object that Drag and PointerUp use.
 */
using UnityEngine;

public class DragFlamethrower : MonoBehaviour {

    public GameObject spawnablePrefab;

    private CameraFollow camera;
    private LevelManagerOld manager;

    private Vector3 spawnablePosition = Vector3.zero;

    private Vector3 newPosition;
    private GameObject spawnable;

    // Use this for initialization
    void Start() {
        camera = Camera.main.GetComponent<CameraFollow>();
        manager = Camera.main.GetComponent<LevelManagerOld>();
    }

    // Update is called once per frame
    void Update() {

    }

    void calculateNewPosition() {
        Debug.Log("calculateNewPosition");
        spawnablePosition = Input.mousePosition;
        // The negated camera z is used as the depth, so for a camera at z = -10 the point is taken
        // 10 units in front of it.
        spawnablePosition.z = Camera.main.transform.position.z * -1f;
        newPosition = Camera.main.ScreenToWorldPoint(spawnablePosition);

        newPosition.x = newPosition.x - (newPosition.x % .5f);
        newPosition.y = newPosition.y - (newPosition.y % .5f);
    }

    public void PointerDown() {
        Debug.Log("PointerDown");
        calculateNewPosition();
        spawnable = (GameObject)(Instantiate(spawnablePrefab, newPosition, spawnablePrefab.transform.rotation));
        spawnable.transform.parent = manager.getCurrentLevelTransform();
    }

    public void Drag() {
        Debug.Log("Drag");
        calculateNewPosition();
        spawnable.transform.position = newPosition;
    }

    public void PointerUp() {
        Debug.Log("PointerUp");
        camera.setSelectedSpawnable(spawnable);
    }
}
