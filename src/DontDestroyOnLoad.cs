/*
 * Calls the inherited Object.DontDestroyOnLoad in Awake, so this object survives scene loads.
 */
using UnityEngine;


public class DontDestroyOnLoad : MonoBehaviour {

	// Use this for initialization
	void Awake () {
        DontDestroyOnLoad(gameObject);
	}
}
