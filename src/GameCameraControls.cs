/*
 * Edit-mode camera input for selecting and dragging placed tools, rotating them with a one-finger
 * gesture, panning and zooming. A press that is not over UI probes the cursor against toolMask.
 * Hitting a Flamethrower, Chainsaw or ScissorFist selects it for dragging, a rotateArrows handle
 * starts rotation, and empty space deselects and starts panning. Update then moves the tool, pans
 * and zooms, and LateUpdate clears the drag, rotate and pan flags on release. A spawnableControls
 * object follows the selection and is sized per tool type.
 */
using UnityEngine;

public class GameCameraControls : MonoBehaviour {
  public GameObject spawnableControlsPrefab;
  GameObject spawnableControls;

  GameObject selectedSpawnable;
  /// <summary>
  /// Holds the previous selection after deselection and is set only by DeselectSpawnable.
  /// </summary>
  GameObject _lastSelectedSpawnable;
  bool dragging;
  public bool isDragging { get { return dragging; } }

  bool rotating;
  public bool isRotating { get { return rotating; } }

  bool panning;
  int toolMask;
  TKOneFingerRotationRecognizer rotateRecognizer;
  /// <summary>
  /// Counts rotation events since the rotate press.
  /// </summary>
  int rotationFrames;

  Vector3 dragStartPosition = Vector3.zero;
  Vector3 startRotation = Vector3.zero;
  Vector3 startPosition = Vector3.zero;

  /// <summary>
  /// Current and wanted camera z; UpdateZoom eases the first toward the second.
  /// </summary>
  float cameraZ = -15;
  float targetCameraZ = -15;

  public GameObject currentSpawnable {
    get {
      // A destroyed object compares equal to null here, so callers get a plain null instead.
      if(selectedSpawnable != null) {
        return selectedSpawnable;
      }
      return null;
    }
  }

  public GameObject lastSelectedSpawnable {
    get {
      if(_lastSelectedSpawnable != null) {
        return _lastSelectedSpawnable;
      }
      return null;
    }
  }

  void Start () {
    spawnableControls = Instantiate (spawnableControlsPrefab, Vector3.zero, Quaternion.identity ) as GameObject;
    ResetEditControls();
    // Layer mask for the tool probe.
    toolMask = 4096;
    InitTouchkitRotate ();
    InitTouchkitPinch ();
  }

  void Update () {
    if(LevelManager.instance.state == GameStates.Editing) {
      if(selectedSpawnable != null) {
        // Handles follow the selection in edit mode; with nothing selected they hide and return to
        // the default scale.
        spawnableControls.transform.position = selectedSpawnable.transform.position;
        spawnableControls.SetActive (true);
      }
      else {
        spawnableControls.SetActive (false);
        spawnableControls.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f); // default scale
      }
     
      if(Input.GetMouseButtonDown (0)) {
        RaycastHit hit;
        Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);

        bool hitSomething = false;
        if(UnityEngine.EventSystems.EventSystem.current != null && 
          !UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject ()) {
          Vector3 mPos = new Vector3 (Input.mousePosition.x, Input.mousePosition.y, GameCamera.instance.transform.position.z * -1);
          Vector3 worldPos = GameCamera.instance.camera.ScreenToWorldPoint (mPos);
          // A 0.1-unit cast from the cursor on the z = 0 plane acts as a point test.
          RaycastHit2D hit2D = Physics2D.Raycast (worldPos, Vector2.down, 0.1f, toolMask);

          if(hit2D.collider != null) {
            Debug.Log ("raycast hit something " + hit2D.collider);
            Flamethrower flamethrower = hit2D.collider.gameObject.GetComponent<Flamethrower>();
            Chainsaw chainsaw = hit2D.collider.gameObject.GetComponent<Chainsaw>();
            ScissorFist scissorFist = hit2D.collider.gameObject.GetComponent<ScissorFist>();
            if(flamethrower) {
              dragging = true;
              // Deselecting first moves the old selection into lastSelectedSpawnable.
              DeselectSpawnable();
              selectedSpawnable = flamethrower.gameObject;
              hitSomething = true;
              Debug.Log ("Selected Flamethrower");
            }
            else if(chainsaw) {
              dragging = true;
              DeselectSpawnable();
              selectedSpawnable = chainsaw.gameObject;
              hitSomething = true;
            }
            else if(scissorFist) {
              dragging = true;
              DeselectSpawnable();
              selectedSpawnable = scissorFist.gameObject;
              hitSomething = true;
            }
            else {
              Debug.Log ("Game Object: " + hit2D.collider.gameObject);
              // A handle hit keeps the current selection and records its present angle; the
              // recognizer gets the handle's screen position.
              if(hit2D.collider.gameObject.name.Contains ("rotateArrows")) {
                rotating = true;
                hitSomething = true;
                dragStartPosition = Input.mousePosition;
                startRotation = selectedSpawnable.transform.rotation.eulerAngles;
                rotateRecognizer.targetPosition = (Vector2)Camera.main.WorldToScreenPoint (hit2D.collider.transform.position);
              }
              // A FlameIcon hit counts as handled, so the press neither deselects nor pans.
              if(hit2D.collider.gameObject.name == "FlameIcon") {
                hitSomething = true;
              }
            }
            // The canvas hears of the selection on any handled hit, including a handle hit that
            // kept the old selection.
            if(hitSomething && selectedSpawnable != null) {
              Debug.Log ("Game Camera setting Canvas' selected spawnable");
              CanvasHandler.instance.SetDraggingObject(selectedSpawnable);
            }
          }

          // Covers both a press on empty space and a hit on an unrecognised collider.
          if(!hitSomething) {
            DeselectSpawnable();
            panning = true;
            dragStartPosition = Input.mousePosition;
          }
        }
      }
    }
    else {
      spawnableControls.SetActive (false);
    }

    if(_lastSelectedSpawnable != null) {
      Debug.DrawRay (_lastSelectedSpawnable.transform.position, Vector3.up, Color.red);
      Debug.DrawRay (_lastSelectedSpawnable.transform.position, Vector3.right, Color.red);
    }

    UpdateDragging ();
    UpdatePanning ();
    UpdateZoom();
    UpdateSpawnableControlsSize ();
  }

  void LateUpdate() {
    // Runs after Update, so the release frame still applies its last drag, pan and zoom step
    // before the flags clear.
    if(Input.GetMouseButtonUp (0)) {
      ResetEditControls ();
    }
  }

  void InitTouchkitRotate() {
    rotateRecognizer = new TKOneFingerRotationRecognizer();
    rotateRecognizer.gestureRecognizedEvent += ( r ) => {
      if(rotating) {
        // The first event after a rotate press is only counted; later deltas are subtracted from
        // the tool's z angle.
        if(rotationFrames > 0) {
          Debug.Log (" r.deltaRotation: " + r.deltaRotation + " frames: " + rotationFrames);
          selectedSpawnable.transform.Rotate (0, 0, -r.deltaRotation);
        }
        rotationFrames++;
      }
    };
    TouchKit.addGestureRecognizer( rotateRecognizer );
  }

  void InitTouchkitPinch() {
    var recognizer = new TKPinchRecognizer();
    recognizer.gestureRecognizedEvent += ( r ) => {
      // Each pinch event adds 4 × deltaScale to the target z; UpdateZoom clamps it.
      targetCameraZ += r.deltaScale * 4;
    };
    TouchKit.addGestureRecognizer( recognizer );
  }

  public void SetSelectedSpawnable(GameObject selectMe) {
    // Counts as a drag start, so the tool follows the cursor until release.
    DeselectSpawnable ();
    selectedSpawnable = selectMe;
    dragging = true;
  }

  public void ResetEditControls() {
    dragging = false;
    rotating = false;
    panning = false;
    rotationFrames = 0;
  }

  public void DeselectSpawnable() {
    if(selectedSpawnable != null) {
      _lastSelectedSpawnable = selectedSpawnable;
    }
    selectedSpawnable = null;
  }

  void UpdateDragging() {
    if(dragging && selectedSpawnable != null) {
      Vector3 mPos = new Vector3 (Input.mousePosition.x, Input.mousePosition.y, GameCamera.instance.transform.position.z * -1);
      Vector3 worldPos = GameCamera.instance.camera.ScreenToWorldPoint (mPos);
      // The tool snaps its position to the cursor point on the z = 0 plane, dropping the offset at
      // which it was grabbed.
      selectedSpawnable.transform.position = worldPos;
    }
  }

  void UpdatePanning() {
    if(!LevelManager.instance.isIntro) {
      if(panning) {
        // Both the previous and the current cursor are turned into world points on the z = 0
        // plane, and the camera moves by their difference so the grabbed spot stays under the
        // cursor. The start then becomes the current cursor for the next frame.
        dragStartPosition.z = -GameCamera.instance.transform.position.z;
        Vector3 dragEndPosition = Input.mousePosition;
        dragEndPosition.z = -GameCamera.instance.transform.position.z;
        Vector3 mouseDownPos = GameCamera.instance.camera.ScreenToWorldPoint (dragStartPosition);
        Vector3 dragPos = GameCamera.instance.camera.ScreenToWorldPoint (dragEndPosition);
        // startPosition stays zero in this class, so only the drag difference is applied.
        Vector3 newPos = startPosition;
        newPos += mouseDownPos - dragPos;
        newPos.z = 0;
        // Translate works in the camera's own axes.
        transform.Translate (newPos);

        dragStartPosition = Input.mousePosition;
      }
    }
  }

  void UpdateZoom() {
    if(!LevelManager.instance.isIntro) {
      if(Input.mouseScrollDelta != Vector2.zero) {
        // Each scroll step moves the target by the wheel's y; the clamp keeps the camera between
        // 10 and 50 units behind z = 0.
        targetCameraZ += Input.mouseScrollDelta.y;
      }
      targetCameraZ = Mathf.Clamp (targetCameraZ, -50, -10);
      // Closes 10 × deltaTime of the gap per frame, about 1/6 at 60 fps.
      cameraZ += (targetCameraZ - cameraZ) * Time.deltaTime * 10;
      transform.Translate (0, 0, cameraZ - transform.position.z);
    }
  }

  void UpdateSpawnableControlsSize() {
    // Handle sizes per tool: 1.5 for a flamethrower, 2.0 for a chainsaw and 2.3 for a scissor
    // fist. If an object has several tool types, the later check wins.
    if(selectedSpawnable != null) {
      Flamethrower flamethrower = selectedSpawnable.GetComponent<Flamethrower> ();
      Chainsaw chainsaw = selectedSpawnable.GetComponent<Chainsaw> ();
      ScissorFist scissorFist = selectedSpawnable.GetComponent<ScissorFist> ();
      if(flamethrower) {
        spawnableControls.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f); // default scale
      }
      if(chainsaw) {
        spawnableControls.transform.localScale = new Vector3(2.0f, 2.0f, 2.0f);
      }
      if(scissorFist) {
        spawnableControls.transform.localScale = new Vector3(2.3f, 2.3f, 2.3f);
      }
    }
  }
}
