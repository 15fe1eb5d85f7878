/*
 * Keeps a play/stop icon pinned near the bottom-right corner and, when clicked, switches the
 * camera's CameraFollow between Editing and Playing. The play renderer shows in Editing and the
 * stop renderer in every other state; going back to Editing also reloads the level through
 * LevelManagerOld.
 */
using UnityEngine;

public class EditPlayButton : MonoBehaviour {

    public GameObject playButton;
    public GameObject stopButton;

    private CameraFollow camera;
    private LevelManagerOld manager;

    private Vector3 iconPosition = Vector3.zero;

    // Use this for initialization
    void Start() {
        iconPosition.z = 1f;
        camera = Camera.main.GetComponent<CameraFollow>();
        manager = Camera.main.GetComponent<LevelManagerOld>();
    }

    // Update is called once per frame
    void Update() {
        float xPct = 1f / Camera.main.pixelWidth;
        float yPct = 1f / Camera.main.pixelHeight;
        // The per-pixel step times 48 puts the icon 48 pixels in from the right and bottom edges;
        // a 960-pixel-wide view gives x = 1 - 0.05 = 0.95.
        iconPosition.x = 1f - (xPct * 48f);
        iconPosition.y = 0f + (yPct * 48f);
        transform.position = Camera.main.ViewportToWorldPoint(iconPosition);


        if (camera.getState() == CameraFollow.GameStatesOld.Editing) {
            playButton.GetComponent<Renderer>().enabled = true;
            stopButton.GetComponent<Renderer>().enabled = false;
        } else {
            playButton.GetComponent<Renderer>().enabled = false;
            stopButton.GetComponent<Renderer>().enabled = true;
        }

        if (Input.GetMouseButtonDown(0)) {
            RaycastHit rayHit;
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            // A click counts only if a 3D raycast within 100 units hits this object's own
            // collider; states other than Editing and Playing ignore it.
            if (Physics.Raycast(ray, out rayHit, 100)) {
                if (rayHit.collider.gameObject == this.gameObject) {
                    if (camera.getState() == CameraFollow.GameStatesOld.Editing) {
                        camera.setState(CameraFollow.GameStatesOld.Playing);
                    } else if (camera.getState() == CameraFollow.GameStatesOld.Playing) {
                        camera.setState(CameraFollow.GameStatesOld.Editing);
                        manager.reset();
                    }
                }
            }
        }
    }
}
