/*
 * Routes game events between components by GameEvent key through one scene instance.
 * StartListening creates a UnityEvent per key on first use. TriggerEvent invokes every listener on
 * a key, and TriggerEventAfterTime does the same after a delay via a coroutine on the manager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EventManager : MonoBehaviour {

  [SerializeField]
  private Dictionary<GameEvent, UnityEngine.Events.UnityEvent> eventDictionary;

  private static EventManager eventManager;

  /// <summary>
  /// On first use, searches the scene for a manager and creates its dictionary; if none is found it
  /// logs an error and returns null.
  /// </summary>
  public static EventManager instance {
    get {
      if (!eventManager) {
        eventManager = FindObjectOfType (typeof (EventManager)) as EventManager;

        if (!eventManager) {
          Debug.LogError ("There needs to be one active EventManger script on a GameObject in your scene.");
        } else {
          eventManager.Init (); 
        }
      }

      return eventManager;
    }
  }

  void Init () {
    if (eventDictionary == null) {
      eventDictionary = new Dictionary<GameEvent, UnityEngine.Events.UnityEvent>();
    }
  }

  public static void StartListening (GameEvent gameEvent, UnityEngine.Events.UnityAction listener) {
    UnityEngine.Events.UnityEvent thisEvent = null;
    if (instance.eventDictionary.TryGetValue (gameEvent, out thisEvent)) {
      thisEvent.AddListener (listener);
    } else {
      thisEvent = new UnityEngine.Events.UnityEvent ();
      thisEvent.AddListener (listener);
      instance.eventDictionary.Add (gameEvent, thisEvent);
    }
  }

  public static void StopListening (GameEvent gameEvent, UnityEngine.Events.UnityAction listener) {
    // Returns before touching instance, so unsubscribing never starts a scene search.
    if (eventManager == null) return;
    UnityEngine.Events.UnityEvent thisEvent = null;
    if (instance.eventDictionary.TryGetValue (gameEvent, out thisEvent)) {
      thisEvent.RemoveListener (listener);
    }
  }

  public static void TriggerEvent (GameEvent gameEvent) {
    UnityEngine.Events.UnityEvent thisEvent = null;
    // A key with no listeners yet has no entry, so triggering it does nothing.
    if (instance.eventDictionary.TryGetValue (gameEvent, out thisEvent)) {
      thisEvent.Invoke ();
    }
  }

  public static void TriggerEventAfterTime(GameEvent gameEvent, float seconds) {
    // The coroutine belongs to the manager and stops if its object is deactivated or destroyed.
    instance.StartCoroutine (instance.TriggerAfterSeconds (gameEvent, seconds));
  }

  IEnumerator TriggerAfterSeconds(GameEvent gameEvent, float seconds) {
    yield return new WaitForSeconds (seconds);
    TriggerEvent (gameEvent);
  }
}
