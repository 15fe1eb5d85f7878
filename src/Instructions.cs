/*
 * Pins this object to the bottom centre of the view, 48 pixels up at depth 2, and shows its
 * renderer in every CameraFollow state except Editing.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SocialPlatforms;

public class Instructions : MonoBehaviour {
    private CameraFollow camera;

    private Vector3 iconPosition = Vector3.zero;

    // Use this for initialization
    void Start() {
        iconPosition.z = 2f;
        camera = Camera.main.GetComponent<CameraFollow>();
    }

    // Update is called once per frame
    void Update() {
        float xPct = 1f / Camera.main.pixelWidth;
        float yPct = 1f / Camera.main.pixelHeight;
        // The horizontal pixel offset is zero, so x stays at the viewport centre, 0.5.
        iconPosition.x = .5f - (xPct * 0f);
        iconPosition.y = 0f + (yPct * 48f);
        transform.position = Camera.main.ViewportToWorldPoint(iconPosition);

        if (camera.getState() == CameraFollow.GameStatesOld.Editing) {
            GetComponent<Renderer>().enabled = false;
        } else {
            GetComponent<Renderer>().enabled = true;
        }
    }
}
