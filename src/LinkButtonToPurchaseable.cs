/*
 * Binds one shop button to a purchasable item. At start it shows the item's local title and wires
 * clicks to buy it by index. Whenever the purchaser initializes or a purchase completes, it
 * refreshes title, price and whether the button is enabled from the store's product list. It also
 * checks locally stored purchase records.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Purchasing;

public class LinkButtonToPurchaseable : MonoBehaviour {

	[HideInInspector]
	public int purchaseableIndex = -1;
	public Text titleText;
	public Image itemImage;
	public Text priceText;
	public bool itemIsFree;
	public string freePurchaseableID = string.Empty;

	Button buttonScript;
	CanvasGroup canvasGroup;
	string localizedDescription = string.Empty;


	void OnEnable() {
		EventManager.StartListening( GameEvent.PurchaserInitialized, Initialize );
		EventManager.StartListening( GameEvent.PurchaseComplete, Initialize );
	}

	void OnDisable() {
		EventManager.StopListening( GameEvent.PurchaserInitialized, Initialize );
		EventManager.StopListening( GameEvent.PurchaseComplete, Initialize );
	}

	// Use this for initialization
	void Start () {
		buttonScript = GetComponent<Button>();
		canvasGroup = GetComponent<CanvasGroup>();
		// The button is drawn partly faded.
		canvasGroup.alpha = 0.75f;

		// A copy of the index is captured, so the click handler uses the value from start time.
		int localID = purchaseableIndex;

		if (purchaseableIndex != -1) {
			Debug.Log("Start() Pre-Initializing Shop Button ID: " + purchaseableIndex + " Product: " + Purchaser.instance.purchaseables[ purchaseableIndex ].productTitle );
			titleText.text = Purchaser.instance.purchaseables[ purchaseableIndex ].productTitle;
			buttonScript.onClick.AddListener( () => { Purchaser.instance.BuyPurchaseableByIndex(localID); } );
		}
	}

	void Initialize() {
		Debug.Log( "LinkButtonToPurchaseable.Initialize() id: " + purchaseableIndex );
		
		// The button starts disabled on every refresh and is re-enabled only by the checks below.
		buttonScript.interactable = false;

		if (itemIsFree == true) {
			Debug.Log("Free item found.");
			// A free item stays clickable until the local record shows it was taken.
			if (DataManager.HasCostumeBeenPurchased( freePurchaseableID )) {
				Debug.Log("Free costume has been purchased.");
				priceText.text = "Purchased";
			} else {
				Debug.Log("Free costume has not been purchased. Enabling button.");
				buttonScript.interactable = true;
			}
		}

		if (purchaseableIndex == -1) {
			return;
		}

		Product[] products = Purchaser.instance.GetAllProducts();

		bool foundProduct = false;

		for (int i = 0; i < products.Length; i++) {
			string serverID = products[ i ].definition.id;
			string localID = Purchaser.instance.purchaseables[ purchaseableIndex ].productID;

			// Store and local IDs must match exactly and case-sensitively.
			if (string.Equals( serverID, localID, System.StringComparison.Ordinal)) {
				foundProduct = true;

				Debug.Log("Product " + products[ i ].metadata.localizedTitle + " found for button " + this.name);

				string loadedTitle = products[ i ].metadata.localizedTitle;
				// A fixed suffix is removed from the store title, both with and without its
				// leading space.
				loadedTitle = loadedTitle.Replace(" (Cats in Heat)", string.Empty);
				loadedTitle = loadedTitle.Replace("(Cats in Heat)", string.Empty);
				titleText.text = loadedTitle;
					
				priceText.text = products[ i ].metadata.localizedPriceString;
				localizedDescription = products[ i ].metadata.localizedDescription;

				//item is available and ready for purchase
				if (products[ i ].availableToPurchase == true && !products[ i ].hasReceipt) {
					buttonScript.interactable = true;
					Debug.Log(" - Enabling button " + this.name);
				}

				//user has already paid for the item. unlock.
				if (products[ i ].hasReceipt) {
					priceText.text = "Purchased";
					Debug.Log(" - Item already purchased for button " + this.name);
				}

			}

			// This runs on every pass of the loop. A locally recorded purchase therefore disables
			// the button and shows it as purchased, even after the store said it was available.
			if (DataManager.HasCostumeBeenPurchased(Purchaser.instance.purchaseables[ purchaseableIndex ].productID)) {
				Debug.Log("Paid costume has been purchased. Disabling.");
				priceText.text = "Purchased";
				buttonScript.interactable = false;
			}

			if (foundProduct) {
				break;
			}
		}

		if (!foundProduct) {
			Debug.LogError("Product not found on server for " + Purchaser.instance.purchaseables[ purchaseableIndex ].productID + ", " + Purchaser.instance.purchaseables[ purchaseableIndex ].productTitle);
		}

	}
	


	// Update is called once per frame
	void Update () {
		
	}
}
