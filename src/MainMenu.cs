/*
 * Runs a main menu built from canvas groups that are faded in and out one at a time. The play and
 * shop buttons set which callback should run once level pack data is ready. They then either use
 * the current data or log in first, before the data is loaded. From the data it builds the pack
 * buttons and a 3×5 grid of level buttons, and starts levels through the scene manager. Purchase
 * events rebuild the packs when the unlock panel is showing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using GooglePlayGames.BasicApi.SavedGame;

public class MainMenu : MonoBehaviour {

	[Header("Canvas Groups")]
	public CanvasGroup mainMenu;
	public CanvasGroup shop;
	public CanvasGroup editOutfit;
	public CanvasGroup packSelection;
	public CanvasGroup packUnlock;
	public CanvasGroup levelSelection;
	public CanvasGroup cantConnect;
	public CanvasGroup catchievements;
	public CanvasGroup loadingCircle;

	[Header("Level Library")]
	public LevelLibrary levelLibrary;

	[Header("Level Packs")]
	public GameObject levelPackEntryPrefab;
	public GameObject levelPackContainer;

	[Header("Level Buttons")]
	public GameObject levelButtonPrefab;
	public GameObject levelButtonContainer1;
	public GameObject levelButtonContainer2;
	public GameObject levelButtonContainer3;

	[Header("Shop")]
	public GameObject shopButton;

	[Header("Version")]
	public Text versionText;

	[Header("Loading Text")]
	public Text loadingText;


	/// <summary>
	/// The group now shown. It is updated only after a fade finishes, so calls made during a fade
	/// fade out the previous group.
	/// </summary>
	CanvasGroup currentCanvasGroup;
	LevelPackData packData;
	CosmeticsMenu cosmetics;

	/// <summary>
	/// Set by the play and shop buttons before loading, and invoked by LevelPackDataLoaded.
	/// </summary>
	UnityAction<LevelPackData> onPackDataLoadComplete;
	int _currentSelectedPackNum;

	int debugClicks;

	float fadeSpeed = 6.0f;

	public static MainMenu instance = null;
	public int currentSelectedPackNum { get { return _currentSelectedPackNum; } }

	void OnEnable() {
		EventManager.StartListening( GameEvent.PurchaseComplete, PurchaseComplete );
	}

	void OnDisable() {
		EventManager.StopListening( GameEvent.PurchaseComplete, PurchaseComplete );
	}


	// Use this for initialization
	void Awake () {
		// The first instance stays the static instance; later ones don't replace it.
		if (instance == null) {
			instance = this;
		}
	}

	void Start () {

		UITools.HideGroup( shop );
		UITools.HideGroup( editOutfit );
		UITools.HideGroup( packSelection );
		UITools.HideGroup( packUnlock );
		UITools.HideGroup( levelSelection );
		UITools.HideGroup( cantConnect );
		UITools.HideGroup( catchievements );
		UITools.HideGroup( loadingCircle );


		// Every group except the main menu is hidden, so the main menu is the starting group.
		currentCanvasGroup = mainMenu;

		cosmetics = GetComponent<CosmeticsMenu>();

		versionText.text = "Version " + Application.version;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void DestroyChildren(GameObject container) {
		int count = container.transform.childCount;
		// Destroy is deferred to the end of the frame, so childCount and the indices stay valid
		// while looping.
		for (int i = 0; i < count; i++) {
			Transform child = container.transform.GetChild( i );
			Destroy( child.gameObject );
		}
	}

	// FUNCTIONS ACCORDING TO BUTTON ACTIONS
	void PurchaseComplete () {
		Debug.Log( "MainMenu.PurchaseComplete()" );
		// Packs are rebuilt only when a purchase finishes on the unlock panel; this also fades to
		// pack selection.
		if (currentCanvasGroup == packUnlock) {
			Debug.Log("Pack unlocked. Rebuilding menu and fading.");
			InitLevelPacks();
		}
	}

	public void LevelPackDataLoaded (LevelPackData data) {
		Debug.Log( "LevelPackDataLoaded()" );
		UITools.HideGroup( loadingCircle );

		if (data != null) {
			packData = data;
			if (data.costumeData != null && data.costumeData.purchasedCostumeIDs != null) {
				for (int i = 0; i < data.costumeData.purchasedCostumeIDs.Count; i++) {
					Debug.Log(" - data.purchasedCostumeIDs[" + i + "] : " + data.costumeData.purchasedCostumeIDs[i]);
				}
			}
			// Must follow the packData assignment, because the callbacks read packData rather than
			// their argument.
			onPackDataLoadComplete(data);
		} else {
			Debug.LogError("Data loaded was null. This isn't good.");
		}
	}

	public void InitLevelPacksIfDataIsGood(LevelPackData data) {
		Debug.Log("LevelPackDataLoaded()");
		UpdateLoadingText("Save data loaded!");

		if (data != null) {
			// The argument is only checked for null; the count comes from packData.
			if (packData.numPacks > 0) {
				InitLevelPacks();
			}
		} else {
			Debug.LogWarning("Loaded data is null");
		}
	}

	void InitLevelPacks () {

		DestroyChildren( levelPackContainer );

		int numPacks = packData.numPacks;

		for (int i = 0; i < numPacks; i++) {
			GameObject created = (GameObject)Instantiate(levelPackEntryPrefab, Vector3.zero, Quaternion.identity);
			created.transform.SetParent( levelPackContainer.transform );
			created.transform.localScale = new Vector3(1,1,1);

			LevelPackEntryUIElements uiElements = created.GetComponent<LevelPackEntryUIElements>();
			uiElements.UpdatePack( packData.packEntries[i] );

			Button button = created.GetComponent<Button>();

			// Pack numbers are 1-based, and each iteration captures its own copy for the click
			// handler.
			int packNum = i + 1;
			button.onClick.AddListener( 
				() => { LevelPackButtonClicked(packNum); } 
			);
			Debug.Log("Creating pack: " + (i + 1));
		}

		Debug.Log("Packs created. Transitioning.");
		StartCoroutine(SwapGroupsWithFade(currentCanvasGroup, packSelection, fadeSpeed));
	}

	void InitLevelButtons (int packNum) {

		DestroyChildren( levelButtonContainer1 );
		DestroyChildren( levelButtonContainer2 );
		DestroyChildren( levelButtonContainer3 );

		Debug.Log("InitLevelButtons: " + packNum);
		Debug.Log("InitLevelButtons Levels: " + packData.packEntries[packNum - 1].levels.Length);

		for (int rowNum = 0; rowNum < 3; rowNum++) {

			GameObject parent = levelButtonContainer1;
			switch (rowNum) {
				case 0: parent = levelButtonContainer1; break;
				case 1: parent = levelButtonContainer2; break;
				case 2: parent = levelButtonContainer3; break;
			}

			for (int itemNum = 0; itemNum < 5; itemNum ++) {

				int packNumLocal = packNum;
				// Row-major index: row 1, item 2 gives index 7 and level number 8.
				int index = itemNum + rowNum * 5;

				GameObject created = (GameObject)Instantiate(levelButtonPrefab, Vector3.zero, Quaternion.identity);
				created.transform.SetParent( parent.transform );
				created.transform.localScale = new Vector3(1,1,1);

				LevelButtonUIElements uiElements = created.GetComponent<LevelButtonUIElements>();
				uiElements.UpdateButton(packNum, packData.packEntries[packNum - 1].levels[index]);

				Button button = created.GetComponent<Button>();

				button.interactable = false;
				// The first level is always open; each later level opens only when the one before
				// it is complete.
				if ((index - 1) >= 0) {
					if (packData.packEntries[packNum - 1].levels[index - 1].complete == true) {
						button.interactable = true;
					}
				} else {
					button.interactable = true;
				}

				string levelResourceID = levelLibrary.GetLevel( packNumLocal, index + 1 );
				// A level is kept disabled when the library returns string.Empty for its pack and
				// number.
				if (levelResourceID == string.Empty) {
					button.interactable = false;
				}

				button.onClick.AddListener( 
					() => { PlayLevel(packNumLocal, index + 1); } );
			}
		}
	}

	void LevelPackButtonClicked () {
		StartCoroutine(SwapGroupsWithFade(currentCanvasGroup, levelSelection, fadeSpeed));
	}

	void LevelPackButtonClicked (int packNumber) {

		Debug.Log("Level Pack Clicked: " + packNumber);
		_currentSelectedPackNum = packNumber;

		bool locked = packData.packEntries[packNumber - 1].locked;
		bool opened = packData.packEntries[packNumber - 1].opened;

		if (locked) {
			StartCoroutine(SwapGroupsWithFade(currentCanvasGroup, packUnlock, fadeSpeed));
		} else {
			InitLevelButtons(packNumber);
			// Opening a level grid fades at speed 2 rather than fadeSpeed.
			StartCoroutine(SwapGroupsWithFade(currentCanvasGroup, levelSelection, 2f));
		}
	}

	void PlayButtonClicked() {

		// Once the data is ready, the pack list is built.
		onPackDataLoadComplete = new UnityAction<LevelPackData>( InitLevelPacksIfDataIsGood );
		if (GooglePlayHelper.instance.connected == true) {
			Debug.Log("Already connected. Loading packs with run-time data.");
			LevelPackDataLoaded( DataManager.GetCurrentLevelPackData() );
		} else {
			Debug.Log("Not connected. Attempting to login.");
			UITools.ShowGroup( loadingCircle );
			GooglePlayHelper.instance.LogIn( LogInSuccess, LogInFail );
			UpdateLoadingText("Logging in to GooglePlay");
		}
	}
	
	void LogInSuccess() {
		Debug.Log("Login Success");
		// Success only asks DataManager to load; the callback set before login runs when the
		// loaded data reaches LevelPackDataLoaded.
		DataManager.LoadLevelPackData();
	}

	void LogInFail() {
		UITools.HideGroup( loadingCircle );
		Debug.Log("Login Fail");
		StartCoroutine(SwapGroupsWithFade(currentCanvasGroup, cantConnect, fadeSpeed));
	}

	void ContinueOffline () {
		Debug.Log("Continuing Offline");
		DataManager.LoadLevelPackData();
	}

	void ShopButtonClicked () {

		onPackDataLoadComplete = new UnityAction<LevelPackData>( FadeToShopAndRebuild );
		if (GooglePlayHelper.instance.connected == true) {
			Debug.Log("Already connected. Loading shop with run-time data.");
			LevelPackDataLoaded( DataManager.GetCurrentLevelPackData() );
		} else {
			Debug.Log("Not connected. Attempting to login.");
			UITools.ShowGroup( loadingCircle );
			GooglePlayHelper.instance.LogIn( LogInSuccess, LogInFail );
		}
	}

	void FadeToShopAndRebuild(LevelPackData data) {
		// Firing the purchase event makes listening shop buttons refresh their price and state
		// before the shop fades in.
		EventManager.TriggerEvent( GameEvent.PurchaseComplete );
		StartCoroutine(SwapGroupsWithFade(currentCanvasGroup, shop, fadeSpeed));
	}

	void FadeToShop () {
		StartCoroutine(SwapGroupsWithFade(currentCanvasGroup, shop, fadeSpeed));
	}

	void FadeToEditMenu () {
		cosmetics.UpdateButtons();
		StartCoroutine(SwapGroupsWithFade(currentCanvasGroup, editOutfit, fadeSpeed));
	}

	void LitterBoxButtonClicked () {
		GooglePlayHelper.instance.LogIn(LitterBoxSuccess, LitterBoxFail);
	}

	void LitterBoxSuccess () {
		SceneManagerSingleton.instance.LoadScene("LevelTesting02");
		Debug.Log("Login Success");
	}

	void LitterBoxFail () {
		StartCoroutine(SwapGroupsWithFade(currentCanvasGroup, cantConnect, fadeSpeed));
		Debug.Log("Login Fail");
	}

	void ContinueOfflineLitterBox () {
		SceneManagerSingleton.instance.LoadScene("LevelTesting02");
	}

	void LockedLevelPackButtonClicked () {
		StartCoroutine(SwapGroupsWithFade(currentCanvasGroup, packUnlock, fadeSpeed));
	}

	void FadeToMainMenu () {
		StartCoroutine(SwapGroupsWithFade(currentCanvasGroup, mainMenu, fadeSpeed));
	}

	void FadeToPackSelection () {
		StartCoroutine(SwapGroupsWithFade(currentCanvasGroup, packSelection, fadeSpeed));
	}

	void LevelSelectButtonClicked () {
		SceneManagerSingleton.instance.LoadScene("LevelTesting02");
	}

	public void PlayLevel(int packNum, int levelNum) {
		Debug.Log("PlayLevel() pack: " + packNum + " level: " + levelNum);
		// Records the pack and level before the scene is loaded.
		SceneManagerSingleton.SetPackAndLevel( packNum, levelNum );
		string levelName = levelLibrary.GetLevel( packNum, levelNum );
		SceneManagerSingleton.AttemptToLoadScene( levelName );
	}


	IEnumerator SwapGroupsWithFade (CanvasGroup groupA, CanvasGroup groupB, float speed) {
		// Fades run one after the other, with the old group fully out before the new one begins.
		yield return StartCoroutine(UITools.FadeGroupOut( groupA, speed ));
		yield return StartCoroutine(UITools.FadeGroupIn( groupB, speed ));
		currentCanvasGroup = groupB;
	}

	public void UpdateLoadingText(string loadingMessage) {
		loadingText.text = loadingMessage;
	}

	public void DebugClick() {
		debugClicks++;

		// Every click from the fifteenth onward tries to load the test scene.
		if (debugClicks >= 15) {
			SceneManagerSingleton.AttemptToLoadScene( "GooglePlayTesting01" );
		}
	}
}
