/*
 * Shows or hides this object's Image according to the state held by the main camera's
 * CameraFollow. Start applies it once, and Update reapplies it only when the state changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class DisplayOnState : MonoBehaviour {

    public CameraFollow.GameStatesOld displayState;
    public bool not = false;

    private CameraFollow camera;
    private CameraFollow.GameStatesOld currentState;
    
    // Use this for initialization
    void Start () {
        camera = Camera.main.GetComponent<CameraFollow>();
        currentState = camera.getState();
        stateChanged();
    }
	
	// Update is called once per frame
	void Update () {
        CameraFollow.GameStatesOld camState = camera.getState();
        if (camState != currentState) {
            currentState = camState;
            stateChanged();
        }
    }

    /// <summary>
    /// The Image is enabled when the state equals displayState, or, with not set, when it differs
    /// from it.
    /// </summary>
    void stateChanged() {
        if (not) {
            if (currentState != displayState) {
                GetComponent<Image>().enabled = true;
            } else {
                GetComponent<Image>().enabled = false;
            }
        } else {
            if (currentState == displayState) {
                GetComponent<Image>().enabled = true;
            } else {
                GetComponent<Image>().enabled = false;
            }
        }
    }
}
