using UnityEngine;
using UnityEngine.UI;

public class CatCosmetics : MonoBehaviour {

    public CosmeticGameObjectPair[] cosmeticObjects;

	// Use this for initialization
	void Start () {
	    DisableAllCosmetics();
	}

    private void DisableAllCosmetics()
    {
        int i;
        for (i = 0; i < cosmeticObjects.Length; i++)
        {
            cosmeticObjects[i].targetObject.SetActive(false);
        }
    }

    /// <summary>
    /// Clearing everything first means an item that is no longer selected gets hidden again.
    /// </summary>
    public void EnableSelectedCosmetics()
    {
        DisableAllCosmetics();
		int i;
        for (i = 0; i < cosmeticObjects.Length; i++)
        {
            // The preference key is the item's name, which stays the same between sessions, and a
            // stored 1 means selected.
            string id = cosmeticObjects[i].cosmeticObject.name;
            int value = PlayerPrefs.GetInt(id, 0);
            Debug.Log(cosmeticObjects[i].name + " ID: " + cosmeticObjects[i].cosmeticObject.GetInstanceID() + " " + id + " : " + value + " " + cosmeticObjects[i].targetObject);
            if (value == 1) {
                cosmeticObjects[i].targetObject.SetActive(true);
				Debug.Log("Target object: " + cosmeticObjects[i].targetObject + " active? " + cosmeticObjects[i].targetObject.activeSelf);
            }
        }
    }

	// Update is called once per frame
	void Update () {
		
	}
}
