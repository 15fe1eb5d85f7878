/*
 * Keeps a frozen editing copy of a piece of scenery and runs physics on a throwaway clone during
 * play. Start makes the child rigidbodies kinematic and disables the child colliders. On
 * PlayModeStart the object is cloned, the clone's colliders and rigidbodies are switched on, and
 * the original's renderers are hidden. On PlayModeStop the clone is destroyed and the original
 * shown again, so each run starts from the same layout.
 */
using UnityEngine;

public class EnvironmentRigidbody2D : MonoBehaviour {
  Rigidbody2D[] rigidBodies;
  Vector3[] positions;
  Quaternion[] rotations;

  GameObject duplicate;

  void OnEnable() {
    EventManager.StartListening(GameEvent.PlayModeStart, DuplicateAndHide);
    EventManager.StartListening(GameEvent.PlayModeStop, DestroyDuplicateAndUnhide);
  }

  void OnDisable() {
    EventManager.StopListening(GameEvent.PlayModeStart, DuplicateAndHide);
    EventManager.StopListening(GameEvent.PlayModeStop, DestroyDuplicateAndUnhide);
  }

  void Start () {
    rigidBodies = GetComponentsInChildren<Rigidbody2D>();
    if(rigidBodies.Length > 0) {
      positions = new Vector3[rigidBodies.Length];
      rotations = new Quaternion[rigidBodies.Length];
      for(int i = 0; i < rigidBodies.Length; i++) {
        positions[i] = rigidBodies[i].transform.localPosition;
        rotations[i] = rigidBodies[i].transform.localRotation;
        rigidBodies[i].isKinematic = true;
      }
    }
    SetColliderEnabledForChildren (gameObject, false);
  }

  public void DuplicateAndHide() {
    duplicate = Instantiate(gameObject, transform.position, transform.rotation) as GameObject;
    // The clone carries this component too. Destroying it runs its OnDisable, which unsubscribes
    // it, so the clone cannot spawn clones of its own.
    Destroy (duplicate.GetComponent <EnvironmentRigidbody2D>() );
    // The clone was copied after Start had disabled colliders and made bodies kinematic, so both
    // must be undone on it.
    SetColliderEnabledForChildren (duplicate, true);
    SetKinematicForChildren (duplicate, false);
    SetRendererEnabledForChildren(gameObject, false);
  }

  public void DestroyDuplicateAndUnhide() {
    Debug.Log ("DestroyDuplicateAndUnhide()");
    if(duplicate != null) {
      Debug.Log ("Destroying duplicate");
      // Destroy takes effect at the end of the frame.
      Destroy(duplicate);
    }
    SetRendererEnabledForChildren(gameObject, true);
  }

  void SetKinematicForChildren(GameObject obj, bool kinematicValue) {
    Rigidbody2D[] rigidBodies = obj.GetComponentsInChildren<Rigidbody2D>();
    for(int i = 0; i < rigidBodies.Length; i++) {
      rigidBodies[i].isKinematic = false;
    }
  }


  void SetRendererEnabledForChildren(GameObject obj, bool enabledValue) {
    // Passing true also includes inactive children.
    Renderer[] renderers = obj.GetComponentsInChildren<Renderer>(true);
    for(int i = 0; i < renderers.Length; i++) {
      renderers[i].enabled = enabledValue;
    }
  }

  void SetColliderEnabledForChildren(GameObject obj, bool enabledValue) {
    Collider2D[] colliders = obj.GetComponentsInChildren<Collider2D>(true);
    for(int i = 0; i < colliders.Length; i++) {
      colliders[i].enabled = enabledValue;
    }
  }

  void Update () {

  }
}
