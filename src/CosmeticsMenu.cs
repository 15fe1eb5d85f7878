/*
 * Builds a toggle button for each cosmetic in the chosen category and keeps the player's picks in
 * PlayerPrefs. Each item name holds one int (1 picked, 0 not), and a cosmetics_set flag is added
 * once anything has been saved. Buttons start locked and become usable only when DataManager
 * reports the linked costume as purchased. Toggling a button goes through SetItemSelected, which
 * writes the prefs and asks targetCatCosmetics to redraw the cat.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class CosmeticsMenu : MonoBehaviour {

    public GameObject cosmeticItemPrefab;

    public CosmeticObject[] hats;
    public CosmeticObject[] shoes;
    public CosmeticObject[] facialHair;
    public CosmeticObject[] accessories;


    private CosmeticObject[] currentObjectArray;

    public GameObject itemContainer;
    private ToggleGroup itemToggleGroup;

    public CatCosmetics targetCatCosmetics;

    private bool init;

    /// <summary>
    /// Set to 1 by SetItemSelected; while it reads 0, Start resets every item key to 0.
    /// </summary>
    string cosmeticsSetKey = "cosmetics_set";

	// Use this for initialization
	void Start () {

        Debug.Log("CosmeticsMenu Start()");
        // The item container must carry the ToggleGroup that makes the buttons exclusive.
        itemToggleGroup = itemContainer.GetComponent<ToggleGroup>();

        //Player prefs cosmetic setting was never saved to. Set everything to false.
        if (PlayerPrefs.GetInt(cosmeticsSetKey, 0) == 0)
        {
            Debug.Log("CosmeticsMenu - No costume saved. Setting selection to false");
            SetPlayerPrefsToFalse(hats);
            SetPlayerPrefsToFalse(shoes);
            SetPlayerPrefsToFalse(facialHair);
            SetPlayerPrefsToFalse(accessories);
        }
        else
        {
            Debug.Log("CosmeticsMenu - Costume data exists. Loading costume");
        }

        currentObjectArray = hats;
        DisplayButtonsFromCategory(hats);
    }

    private void SetPlayerPrefsToFalse(CosmeticObject[] objects)
    {
        for(int i = 0; i < objects.Length; i++)
        {
            string key = objects[i].name;
            PlayerPrefs.SetInt(key, 0);
        }
    }

    void Update()
    {
        // Runs once on the first frame, after every Start has finished, so the cat shows the
        // stored picks.
        if(!init)
        {
            targetCatCosmetics.EnableSelectedCosmetics();
            init = true;
        }
    }

    public void UpdateButtons()
    {
        // When no category has been shown yet, this only points back at hats without building any
        // buttons.
        if (currentObjectArray == null)
        {
            Debug.LogError("Update buttons failed.");
            currentObjectArray = hats;
        } 
        else
        {
            DisplayButtonsFromCategory(currentObjectArray);
        }
        targetCatCosmetics.EnableSelectedCosmetics();
    }

    void DisplayButtonsFromCategory(CosmeticObject[] objects)
    {
        if(objects == null)
        {
            Debug.LogError("DisplayButtonsFromCategory with null array");
            return;
        }


        // An offset of 1 keeps the container's first child; the rest are destroyed at the end of
        // the frame.
        DestroyChildren(itemContainer, 1);

        for(int i = 0; i < objects.Length; i++)
        {
            GameObject itemButton = (GameObject)Instantiate(cosmeticItemPrefab, Vector3.zero, Quaternion.identity);
            itemButton.transform.SetParent(itemContainer.transform);
            // Reset after parenting, since SetParent keeps world scale by default and would
            // rescale the button.
            itemButton.transform.localScale = new Vector3(1, 1, 1);

            CosmeticItemUIElements itemUIElements = itemButton.GetComponent<CosmeticItemUIElements>();

            itemUIElements.itemName.text = objects[i].name;
            itemUIElements.previewImage.sprite = objects[i].previewImage;
            itemUIElements.lockImage.enabled = true;


            // These are per-iteration copies, so each listener keeps its own index and array
            // instead of sharing the loop variable.
            int buttonToggleIndex = i;
            CosmeticObject[] localCosmeticObjects = objects;

            Toggle toggleComponent = itemButton.GetComponent<Toggle>();
            // Every button starts locked; the purchase checks below are the only places that
            // enable it.
            toggleComponent.interactable = false;
            toggleComponent.group = itemToggleGroup;
            

            // The listener is added before isOn is set, so each isOn change below also runs
            // SetItemSelected.
            toggleComponent.onValueChanged.AddListener((isOn) => SetItemSelected(buttonToggleIndex, isOn, localCosmeticObjects));


            toggleComponent.isOn = false;

            string key = objects[i].name;

            int value = PlayerPrefs.GetInt(key, 0);

            if (value == 1)
            {
                Debug.Log("Object selected, picking this button: " + objects[i].name);
                // Out of the group while it is turned on, so the previous category's toggles,
                // still there until the end of the frame, are not turned off and deselected. Its
                // listener saves the same choice again.
                toggleComponent.group = null;
                toggleComponent.isOn = true;
                toggleComponent.group = itemToggleGroup;
            }

            if(objects[i].purchaseableIndex != -1)
            {
                // purchaseableIndex points into Purchaser.instance.purchaseables; the item unlocks
                // only once that product ID is recorded as bought.
                string productID = Purchaser.instance.purchaseables[objects[i].purchaseableIndex].productID;
                if(DataManager.HasCostumeBeenPurchased(productID))
                {
                    toggleComponent.interactable = true;
                    itemUIElements.lockImage.enabled = false; 
                }
            } 
            else
            {
                Debug.Log("Object's purchaseable index is -1: " + objects[i].name);

                // Items without a linked purchaseable unlock only if their name contains Chef and
                // the fixed chef costume ID is recorded as bought.
                if (objects[i].name.Contains("Chef"))
                {
                    Debug.Log("It's a chef item.");
                    if (DataManager.HasCostumeBeenPurchased("com.galdazo.catsinheat.costumechef01"))
                    {
                        Debug.Log("And it's purchased. Enable.");
                        toggleComponent.interactable = true;
                        itemUIElements.lockImage.enabled = false;
                    }
                }
            }
        }



        currentObjectArray = objects;

    }


    /// <summary>
    /// Turning an item on first zeroes every key in its category, so at most one item per category
    /// stays at 1; turning it off zeroes only that item. For example, picking hats[2] writes 0 to
    /// every hat name and then 1 to hats[2]. The change is saved at once and the cat is refreshed.
    /// </summary>
    void SetItemSelected(int index, bool selected, CosmeticObject[] objects)
    {
        if(index == -1)
        {
            return;
        }


        if (selected)
        {
            SetPlayerPrefsToFalse(objects);
        }

        Debug.Log("SetItemSelected Object: " + objects[index].name + " selected? " + selected);

        string key = objects[index].name;
        int value = selected ? 1 : 0;


        Debug.Log("InstanceID: " + objects[index].GetInstanceID() + " " + key + " : " + value);

        PlayerPrefs.SetInt(key, value);
        PlayerPrefs.SetInt(cosmeticsSetKey, 1);
        PlayerPrefs.Save();

        targetCatCosmetics.EnableSelectedCosmetics();

    }

    /// <summary>
    /// childCount is read once and Destroy is deferred, so children keep their indices while the
    /// loop runs.
    /// </summary>
    void DestroyChildren(GameObject container, int offset = 0)
    {
        int count = container.transform.childCount;
        for (int i = 0 + offset; i < count; i++)
        {
            Transform child = container.transform.GetChild(i);

            if (child)
            {
                Destroy(child.gameObject);
            }
        }
    }



    /// <summary>
    /// Category toggles fire both when turning on and when turning off; only the one turning on
    /// rebuilds, so switching categories rebuilds once.
    /// </summary>
    public void HatsButtonClicked(bool selected)
    {
        if (selected)
            DisplayButtonsFromCategory(hats);
    }

    public void ShoesButtonClicked(bool selected)
    {
        if (selected)
            DisplayButtonsFromCategory(shoes);
    }
    public void FacialHairButtonClicked(bool selected)
    {
        if (selected)
            DisplayButtonsFromCategory(facialHair);
    }
    public void AccessoriesButtonClicked(bool selected)
    {
        if (selected)
            DisplayButtonsFromCategory(accessories);
    }
}
