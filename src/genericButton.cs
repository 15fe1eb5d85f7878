/*
 * Places this object at a viewport position plus a pixel offset each frame and, when clicked, asks
 * the camera's CameraFollow to retry or go to the next level, as chosen by the action string.
 */
using UnityEngine;

public class genericButton : MonoBehaviour {

    public Vector2 position;
    public Vector2 offset;
    public string action;

    private CameraFollow camera;

    private Vector3 iconPosition = Vector3.zero;

    // Use this for initialization
    void Start() {
        iconPosition.z = 1f;
        camera = Camera.main.GetComponent<CameraFollow>();
    }

    // Update is called once per frame
    void Update() {
        float xPct = 1f / Camera.main.pixelWidth;
        float yPct = 1f / Camera.main.pixelHeight;
        // Offsets are pixels converted to viewport units: position (1, 0) with offset (-48, 48) on
        // a 960 by 540 view gives about (0.95, 0.09).
        iconPosition.x = position.x + (xPct * offset.x);
        iconPosition.y = position.y + (yPct * offset.y);
        transform.position = Camera.main.ViewportToWorldPoint(iconPosition);

        if (Input.GetMouseButtonDown(0)) {
            RaycastHit rayHit;
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out rayHit, 100)) {
                if (rayHit.collider.gameObject == this.gameObject && rayHit.collider.gameObject == this.gameObject) {
                    // Any action other than retry or next does nothing.
                    if (action == "retry") {
                        Debug.Log("Retry");
                        camera.retry();
                    }
                    if (action == "next") {
                        Debug.Log("Next");
                        camera.nextLevel();
                    }
                }
            }
        }
    }
}
