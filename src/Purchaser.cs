/*
 * Sets up Unity in-app purchasing from the purchaseables configured in the inspector, and routes
 * store callbacks into save data and game events. Start checks that ids are unique and hides the
 * shop button. It then either begins asynchronous store setup or, if the static store controller
 * already exists from an earlier run, reuses it. OnInitialized caches the product list, records
 * products that already have receipts, stores the controller and extension provider, and raises
 * PurchaserInitialized. The Buy methods can only reach the store after that point. ProcessPurchase
 * matches the bought id to a purchaseable, runs its callback, refreshes the product list and
 * raises PurchaseComplete.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;

// Purchasing bits
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;

/// <summary>
/// Singleton class Purchaser initializes unity purchaser with the configured purchaseables, 
/// and collects the list of in-app purchase products downloaded from the store.
/// </summary>
public class Purchaser : MonoBehaviour, IStoreListener {

    // MVP only sets a small amount of purchaseables. More can be written into the array or created procedurally.
    public Purchaseable[] purchaseables;

    // List of products from the store.
    private Product[] allProducts;

    // Cached Unity purchasing variables.
    private static IStoreController m_StoreController;          // The Unity purchasing system.
    /// <summary>
    /// Both references are static, so they outlive this component across scene loads. IsInitialized
    /// needs both to be non-null, and Start checks the controller to decide whether to set up the
    /// store again.
    /// </summary>
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Unity purchasing subsystems.

    public static Purchaser instance = null;
    void Awake()
    {
        // Only the first Purchaser to wake becomes the static instance. Later ones keep running
        // but are never registered.
        if (instance == null)
        {
            instance = this;
        }
    }

	// Use this for initialization
	void Start ()
    {
        // Validate purchasables - they must have unique id's
        if (purchaseables != null)
        {
            int i = 0;
            int j = 0;

            // Every ordered pair is compared, so one duplicated id is reported twice, once as (i,
            // j) and once as (j, i). Debug.Break pauses the editor so the clash is noticed before
            // play goes on.
            for (i = 0; i < purchaseables.Length; i++)
            {
                for (j = 0; j < purchaseables.Length; j++)
                {
                    if (i != j)
                    {
                        if (purchaseables[i].productID == purchaseables[j].productID)
                        {
                            Debug.LogError("ERROR: Purchaseable " + purchaseables[i].productTitle + " and " + purchaseables[j].productTitle + " have the same id. Each purchaseable id should be unique.");
                            Debug.LogError("ERROR: " + purchaseables[i].productID + ", " + purchaseables[i].productTitle);
                            Debug.LogError("ERROR: " + purchaseables[j].productID + ", " + purchaseables[j].productTitle);
                            Debug.Break();                            
                        }
                    }
                }
            }
        }
        else
        {
            Debug.LogError("Purchaseable array is empty.");
        }

        // Preemptive deactivation of shop button on game start when scene loads.
        if (MainMenu.instance && MainMenu.instance.shopButton)
            MainMenu.instance.shopButton.SetActive(false);
        else
        {
            Debug.LogError("Error deactivating shop button:");
            Debug.LogError("MainMenu.instance: " + MainMenu.instance);
            Debug.LogError("MainMenu.instance.shopButton: " + MainMenu.instance.shopButton);
        }

        // If we haven't set up the Unity Purchasing reference
        if (m_StoreController == null)
        {
            // This call is asynchronous. The result arrives later in OnInitialized or
            // OnInitializeFailed, and the shop button stays hidden until setup succeeds.
            InitializePurchasing();
        }
        else
        {
            // The controller is static, so after a scene reload it is still set. The shop button
            // is enabled, the products are re-read and the event is raised again without
            // contacting the store.
            Debug.Log("Purchasing reference already initialized. Re-initializing shop.");
            MainMenu.instance.shopButton.SetActive(true);
            allProducts = m_StoreController.products.all;
            if (EventManager.instance)
            {
                Debug.Log("Trigger Event: " + GameEvent.PurchaserInitialized);
                EventManager.TriggerEvent(GameEvent.PurchaserInitialized);
            }
            else
                Debug.LogError("EventManager not initialized yet. Purchaser failed to trigger event.");
        }
	}

    /// <summary>
    /// Returns null until OnInitialized runs or Start reuses an existing controller.
    /// </summary>
    public Product[] GetAllProducts()
    {
        return allProducts;
    }

    public void InitializePurchasing()
    {
        // Once both store references exist, this guard stops a second call from registering the
        // products again and restarting setup.
        if (IsInitialized())
            return;
        

        // Create a builder, first passing in a suite of Unity provided stores.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        int i = 0;
        // Each purchaseable's id and product type become one product definition in the builder.
        // The store later returns these as the product list. For example, three purchaseables
        // register three products.
        for (i = 0; i < purchaseables.Length; i++)
        {
            builder.AddProduct(purchaseables[i].productID, purchaseables[i].productType);
        }

        // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
        // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }


    private bool IsInitialized()
    {
        // If the purchasing references have been built, then the purchasing system is initialized.
        return (m_StoreController != null && m_StoreExtensionProvider != null);
    }

    /// <summary>
    /// The index points into the purchaseables array, so the caller must pass a value from 0 to
    /// Length minus 1.
    /// </summary>
    public void BuyPurchaseableByIndex(int index)
    {
        BuyProductByID(purchaseables[index].productID);
    }
    
    public void BuySelectedLevelPack()
    {
        // Buys whichever pack number MainMenu currently has selected.
        int levelPackNum = MainMenu.instance.currentSelectedPackNum;
        BuyLevelPack(levelPackNum);
    }

    /// <summary>
    /// Given a pack number, look up the products for that pack. If a valid product is found, attempt to purchase it.
    /// </summary>
    public void BuyLevelPack(int packNum)
    {
        Debug.Log("Look up level pack " + packNum + " productID");

        int i = 0;
        // Every purchaseable whose pack number matches starts its own purchase, so two entries for
        // one pack start two purchases. If no entry matches, nothing happens beyond the first log
        // line.
        for (i = 0; i < purchaseables.Length; i++)
        {
            if (purchaseables[i].levelPackNumber == packNum)
            {
                Debug.Log("Purchaseable id found: " + purchaseables[i].productID + " attempting to purchase.");
                BuyProductByID(purchaseables[i].productID);
            }
        }
    }

    /// <summary>
    /// Each failure only logs and returns: store not ready, id unknown, or product not available to
    /// buy. Exceptions thrown while starting the purchase are caught and logged, so a button press
    /// never throws. A purchase that does start finishes later in ProcessPurchase or
    /// OnPurchaseFailed.
    /// </summary>
    void BuyProductByID(string productId)
    {
        // Buy the product, by its general identifier. Expect a response either through ProcessPurchase or OnPurchaseFailed asynchronously.

        try
        {
            if (IsInitialized())
            {
                Product product = m_StoreController.products.WithID(productId);

                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    m_StoreController.InitiatePurchase(product);
                }
                else
                {
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            }
            else
            {
                Debug.Log("BuyProductID FAIL. Not initialized.");
            }
        }
        catch (Exception e)
        {
            Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e);
        }
    }



    // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
    // Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer || 
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            // ... begin restoring purchases
            Debug.Log("RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();

            // Begin the asynchronous process of restoring purchases. 
            // The result is expected to be received synchronously here, for Apple.
            apple.RestoreTransactions((result) => {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }




    //  
    // --- IStoreListener
    //

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // The products are read from the incoming controller because the static references are
        // only stored further down. PrintAllProducts and UpdateSaveDataFromAllProducts both read
        // allProducts, so it must be set before they run.
        Debug.Log("OnInitialized: PASS");

        // Enable shop p[urchase buttons
        MainMenu.instance.shopButton.SetActive(true);

        // Overall Store Information.
        allProducts = controller.products.all;

        // Get list of products
        PrintAllProducts();
        // Receipts that the store already reports are copied into save data before any listener
        // hears that purchasing is ready.
        UpdateSaveDataFromAllProducts();

        // Purchasing has succeeded initializing. Collect our Purchasing references.
        m_StoreController = controller;
        // From this line on, IsInitialized returns true and the Buy and Restore methods reach the
        // store.
        m_StoreExtensionProvider = extensions;

        Debug.Log("Trigger Event: " + GameEvent.PurchaserInitialized);
        // The event is raised after the references are stored, so listeners can start a purchase
        // straight away.
        EventManager.TriggerEvent(GameEvent.PurchaserInitialized);
    }

    /// <summary>
    /// Writes every field of each cached product to the log for debugging. It changes no state.
    /// </summary>
    void PrintAllProducts()
    {
        Debug.Log("Printing All Product Data");

        int i = 0;
        for (i = 0; i < allProducts.Length; i++)
        {
            Debug.Log(" - Product [" + i + "]:");
            Debug.Log(" - availableToPurchase: " + allProducts[i].availableToPurchase);
            Debug.Log(" - definition.id: " + allProducts[i].definition.id);
            Debug.Log(" - definition.storeSpecificId: " + allProducts[i].definition.storeSpecificId);
            Debug.Log(" - definition.type: " + allProducts[i].definition.type);
            Debug.Log(" - hasReceipt: " + allProducts[i].hasReceipt);
            Debug.Log(" - receipt: " + allProducts[i].receipt);
            Debug.Log(" - allProducts[i].transactionID: " + allProducts[i].transactionID);
            Debug.Log(" - metadata.isoCurrencyCode: " + allProducts[i].metadata.isoCurrencyCode);
            Debug.Log(" - metadata.localizedDescription: " + allProducts[i].metadata.localizedDescription);
            Debug.Log(" - metadata.localizedPrice: " + allProducts[i].metadata.localizedPrice);
            Debug.Log(" - metadata.localizedPriceString: " + allProducts[i].metadata.localizedPriceString);
            Debug.Log(" - metadata.localizedTitle: " + allProducts[i].metadata.localizedTitle);
        }        
    }

    void UpdateSaveDataFromAllProducts()
    {
        Debug.Log("Updating save data from all products.");

        int i = 0;
        for (i = 0; i < allProducts.Length; i++)
        {
            // A product that already has a receipt is handed to DataManager by its id, so the save
            // file records it as owned when data next loads.
            if (allProducts[i].hasReceipt)
            {
                Debug.Log(allProducts[i].definition.id + " has a receipt. Will update save file on log-in.");
                string productID = allProducts[i].definition.id;
                DataManager.SavePurchaseableOnDataLoad(productID);
            }
        }
    }


    /// <summary>
    /// Linear search using exact string equality. It returns the first purchaseable with the id, or
    /// null if none matches.
    /// </summary>
    public Purchaseable GetPurchaseableByID(string searchID)
    {
        int i = 0;
        for (i = 0; i < purchaseables.Length; i++)
        {
            if (purchaseables[i].productID.Equals(searchID))
            {
                Debug.Log("Found purchaseable by id " + searchID);
                return purchaseables[i];
            }
        }

        Debug.Log("Did not find purchaseable by id " + searchID);
        return null;
    }



    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // This only logs. The shop button stays hidden and IsInitialized stays false, so later Buy
        // calls log that the store is not initialized.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }



    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        int i = 0;
        for (i = 0; i < purchaseables.Length; i++)
        {
            // The ordinal comparison means ids must match exactly, including letter case.
            if (String.Equals(args.purchasedProduct.definition.id, purchaseables[i].productID, StringComparison.Ordinal))
            {
                Debug.Log(string.Format("A: ProcessPurchase: PASS. Purchaseable: '{0}'", args.purchasedProduct.definition.id));                
                Debug.Log("Calling purchaseable callback");

                // The purchaseable's configured callback receives the bought product's id.
                purchaseables[i].onPurchasedCallback.Invoke(args.purchasedProduct.definition.id);

                // Re-reading the product list picks up the receipt state of the new purchase
                // before listeners react to PurchaseComplete.
                allProducts = m_StoreController.products.all;
                EventManager.TriggerEvent(GameEvent.PurchaseComplete);

                return PurchaseProcessingResult.Complete;
            }
        }

        Debug.Log(string.Format("B: ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));

        // An unrecognized product is still reported as Complete, so the store treats the
        // transaction as finished and does not deliver it again.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // This only logs, using the store-specific id. No event is raised for a failed purchase.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }








    /// <summary>
    /// Takes a pack number rather than a product id. It raises no event itself.
    /// </summary>
    public void PurchaseComplete_LevelPack(int packNum)
    {
        Debug.Log("Level Pack " + packNum + " Purchased. Saving to cloud / cache.");
        DataManager.PurchaseLevelPack(packNum);
    }

    /// <summary>
    /// This handler raises PurchaseComplete itself, while the paid costume and pack handlers leave
    /// event raising to ProcessPurchase.
    /// </summary>
    public void PurchaseComplete_CostumeChefFree(string purchaseableID)
    {
        Debug.Log("Costume Chef Purchased (FREE). Saving to cloud / cache.");
        DataManager.PurchaseCostume(purchaseableID);
        EventManager.TriggerEvent(GameEvent.PurchaseComplete);
    }

    public void PurchaseComplete_Costume(string purchaseableID)
    {
        Debug.Log("Costume " + purchaseableID + " Purchased. Saving to cloud / cache.");
        DataManager.PurchaseCostume(purchaseableID);
    }
}
