/*
 * Loads levels by switching their GameObjects on and off and respawning the cat at each level's
 * spawn point. It sits beside CameraFollow on the camera, moves the camera to the spawn and points
 * CameraFollow at the new cat's body; Start loads levelB, and the R key or reset reloads the
 * current level.
 */
using UnityEngine;

public class LevelManagerOld : MonoBehaviour {

    public GameObject KittyPrefab;

    public GameObject levelA;
    public GameObject levelB;
    public GameObject level2;
    public GameObject level3;
    public GameObject level4;
    public GameObject level5;

    private CameraFollow follow;
    private GameObject currentLevel;
    private GameObject kitty;
    private Transform goalTransform;

    // Use this for initialization
    void Start () {
        follow = GetComponent<CameraFollow>();

        initLevel(levelB);
    }
	
	// Update is called once per frame
	void Update () {
        if (Input.GetKeyDown(KeyCode.R)) {
            initLevel(currentLevel);
        }
	}

    void initLevel(GameObject level) {

        if(currentLevel != null){
            currentLevel.SetActive(false);
        }

        currentLevel = level;

        level.SetActive(true);

        // Each level needs a SpawnPoint child and a GoalOld child holding GoalPosition; the spawn
        // marker is hidden once found.
        GameObject spawnPoint = level.transform.FindChild("SpawnPoint").gameObject;
        spawnPoint.GetComponent<Renderer>().enabled = false;

        goalTransform = level.transform.FindChild("GoalOld").FindChild("GoalPosition");

        transform.position = new Vector3(spawnPoint.transform.position.x, spawnPoint.transform.position.y, transform.position.z);
        // The cat from the previous load is destroyed before a fresh copy is made at the spawn
        // point.
        Destroy(kitty);
        kitty = (GameObject)(Instantiate(KittyPrefab, spawnPoint.transform.position, KittyPrefab.transform.rotation));
        follow.target = kitty.transform.FindChild("body").gameObject;
    }

    public void reset() {
        initLevel(currentLevel);
    }

    public void nextLevel(){
        // The chain runs levelB, level2, level3, level4, level5; from level5 or any other level
        // the call does nothing.
        if (currentLevel == levelB) {
            initLevel(level2);
        } else if (currentLevel == level2) {
            initLevel(level3);
        } else if (currentLevel == level3) {
            initLevel(level4);
        } else if (currentLevel == level4) {
            initLevel(level5);
        }
    }

    public Transform getCurrentLevelTransform() {
        return currentLevel.transform;
    }

    public Transform getCurrentGoalTransform() {
        return goalTransform;
    }
}
