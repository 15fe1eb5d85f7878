/*
 * Holds references to one cosmetic button's name label, preview image and lock icon, which
 * CosmeticsMenu fills in.
 */
using UnityEngine;
using UnityEngine.UI;


public class CosmeticItemUIElements : MonoBehaviour {
    public Text itemName;
    public Image previewImage;
    public Image lockImage;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
