/*
 * Keeps a single scene loader that survives scene changes and holds the current pack and level
 * numbers. A load fades a black canvas group in, passes through a loading-screen scene and fades
 * out. It then loads the target in the background with activation held back, fades to black again,
 * activates the target and fades back out. A flag rejects any new load while one is running.
 * AttemptToLoadNextScene works out the next pack and level from the stored numbers and sends the
 * player to the intro scene when no level follows.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;

public class SceneManagerSingleton : MonoBehaviour {

    public static SceneManagerSingleton instance = null;

    /// <summary>
    /// Canvas group with a black image that will fade in/out when the game transitions scenes.
    /// </summary>
    public CanvasGroup blackFadeGroup;

    // Asynchronous operation for loading scenes. This can be queried to see what percentage the scene has loaded.
    private AsyncOperation asyncOp = null;
    private bool currentlyLoading = false;

    private int currentPackNumber = 0;
    private int currentLevelNumber = 0;

    // Used for singleton behaviour
    void Awake()
    {        
        // If an instance of this does not exist, it is set to this one, and it outlives the scene
        // it loads from, so its loading coroutine and fade group carry on into the next scene.
        if (instance == null)
        {
            instance = this;
            // Keeping this object alive lets the running coroutine and the fade group carry on
            // into the scene being loaded.
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Debug.Log("SceneManager instance already exists. Removing this one");
            // Otherwise destroy it and the game object it is on.
            Destroy(gameObject);
        }
    }

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public static void AttemptToLoadScene(string sceneName)
    {
        if (instance != null)
        {
            instance.LoadScene(sceneName);
        }
        else
        {
            // If no singleton exists, the scene loads directly, with no fade and no loading
            // screen.
            SceneManager.LoadScene(sceneName);
        }
    }

    public void LoadScene(string sceneName)
    {
        StartCoroutine(LoadSceneCoroutine(sceneName));
    }

    public IEnumerator LoadSceneCoroutine(string sceneName)
    {
        // While a load is running, a second request only logs. It is not queued.
        if (!currentlyLoading)
        {
            Debug.Log("LoadScene");
            currentlyLoading = true;

            yield return StartCoroutine(UITools.FadeGroupIn(blackFadeGroup, 1f));                   
            Debug.Log("Black faded in");

            // The loading screen replaces the current scene, which is why this object must survive
            // scene loads.
            asyncOp = SceneManager.LoadSceneAsync("LoadingScreen01");
            yield return asyncOp;

            yield return StartCoroutine(UITools.FadeGroupOut(blackFadeGroup, 3f));
            Debug.Log("Black faded out");

            float endTime = Time.time + 0.5f;

            asyncOp = SceneManager.LoadSceneAsync(sceneName);
            // With activation held back, Unity loads the scene up to 0.9 progress and waits there.
            // That leaves time to fade to black before the new scene appears.
            asyncOp.allowSceneActivation = false;

            while (asyncOp.progress < 0.9f)
            {
                yield return null;
            }

            Debug.Log("Fade black in before unload");
            yield return StartCoroutine(UITools.FadeGroupIn(blackFadeGroup, 3f));
            Debug.Log("Black faded in");

            // Releasing activation lets the load finish. The new scene is then made active so
            // objects created afterwards belong to it.
            asyncOp.allowSceneActivation = true;
            yield return asyncOp;
            SceneManager.SetActiveScene(SceneManager.GetSceneByName(sceneName));

            Debug.Log("Fade black out after unload");
            yield return StartCoroutine(UITools.FadeGroupOut(blackFadeGroup, 3f));
            Debug.Log("Black faded out");

            // Cleared only after the last fade ends, so a new load cannot start halfway through a
            // transition.
            currentlyLoading = false;
        }
        else
        {
            Debug.Log("Cannot load scene, already currently loading.");
        }
    }

    /// <summary>
    /// All the static accessors go through instance, so the singleton must already exist when they
    /// are called.
    /// </summary>
    public static void SetPackAndLevel(int packNum, int levelNum)
    {
        instance.currentPackNumber = packNum;
        instance.currentLevelNumber = levelNum;
    }

    public static int GetCurrentPackNumber()
    {
        return instance.currentPackNumber;
    }

    public static int GetCurrentLevelNumber()
    {
        return instance.currentLevelNumber;
    }


    public static void AttemptToLoadNextScene()
    {
        int packNum = GetCurrentPackNumber();
        int levelNum = GetCurrentLevelNumber();

        // If we are NOT on the last level of the current pack, go to the next level.
        if (GetCurrentLevelNumber() < 15)
        {
            levelNum++;
        }
        // Otherwise, go to the first level of the next pack.
        else
        {
            packNum++;
            levelNum = 1;
        }

        string loadScene = LevelManager.instance.levelLibrary.GetLevel(packNum, levelNum);
        
        // An empty name from the level library means no level follows, so the player goes back to
        // the intro scene and the stored numbers stay unchanged.
        if (loadScene == string.Empty)
        {          
            Debug.Log("No next level. Returning to menu.");
            AttemptToLoadScene(LevelManager.instance.levelLibrary.introScene);
        }
        else
        {
            // Set up the level.
            SceneManagerSingleton.SetPackAndLevel(packNum, levelNum);

            // Load the level.
            AttemptToLoadScene(loadScene);
        }
    }
}
