/*
 * Lets the player grab a cat part with the mouse during play and pull it toward the cursor. A
 * press that is not over UI probes the cursor's world point against catMask and, when the hit
 * collider has a CatPart, stores its rigidbody and the grab point. Until the button is released,
 * each frame applies a capped pull toward the cursor at that point.
 */
using UnityEngine;

public class DragCatControls : MonoBehaviour {

  /// <summary>
  /// Layer mask for the grab probe, set in Start.
  /// </summary>
  int catMask;
  bool dragging;
  Rigidbody2D draggingRigidbody;
  Vector3 localHitPoint = Vector3.zero;

  void Start() {
    catMask = 768;
  }

  void Update () {
    if(LevelManager.instance.state == GameStates.Playing && Input.GetMouseButtonDown (0)) {
      Debug.Log ("DragCatControls mouse down");

      RaycastHit hit;
      Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);

      bool hitSomething = false;
      if(UnityEngine.EventSystems.EventSystem.current != null && 
        !UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject ()) {
        Debug.Log ("DragCatControls EventSystem.current != null && !EventSystem.current.IsPointerOverGameObject()");

        // The z of the screen point is the distance from the camera, so negating the camera's z
        // puts the result on the z = 0 plane.
        Vector3 mPos = new Vector3 (Input.mousePosition.x, Input.mousePosition.y, GameCamera.instance.transform.position.z * -1);
        Vector3 worldPos = GameCamera.instance.camera.ScreenToWorldPoint (mPos);
        // A 0.1-unit cast from the cursor point acts as a point test under the cursor.
        RaycastHit2D hit2D = Physics2D.Raycast (worldPos, Vector2.down, 0.1f, catMask);

        if(hit2D.collider != null) {
          Debug.Log ("Raycast hit something " + hit2D.collider);
          CatPart catPart = hit2D.collider.gameObject.GetComponent<CatPart> ();
          if(catPart) {
            dragging = true;
            draggingRigidbody = hit2D.rigidbody;
            hitSomething = true;
                        
            // Stored in local space so the grab point follows the part as it moves and turns.
            localHitPoint = hit2D.collider.gameObject.transform.InverseTransformPoint(hit2D.point);
          }
          else {
            Debug.Log ("Not catPart");
          }
        }
      }
    }

    // Release ends a drag in any game state.
    if(Input.GetMouseButtonUp (0)) {
      dragging = false;
    }

    if(dragging && draggingRigidbody != null) {
      Vector3 mPos = new Vector3 (Input.mousePosition.x, Input.mousePosition.y, GameCamera.instance.transform.position.z * -1);
      Vector3 worldPos = GameCamera.instance.camera.ScreenToWorldPoint (mPos);
      Vector3 worldHitPoint = draggingRigidbody.transform.TransformPoint (localHitPoint);
      Vector2 force = worldPos - worldHitPoint;
      // 100 per unit of distance, capped at 800: 3 units gives 300, while 10 units gives 1000,
      // clamped to 800.
      Vector2 clampedForce = Vector2.ClampMagnitude (force * 100.0f, 800);
      // Applying the force at the grab point also turns the part about it.
      draggingRigidbody.AddForceAtPosition (clampedForce, worldHitPoint);

      Debug.DrawRay (worldHitPoint, force, Color.red);
    }
  }
}
