/*
 * Runs a level scene. It spawns the cat at the Respawn-tagged position, points the game camera at
 * the cat's body, creates the tool manager, UI canvas and music, tracks points, and slows time
 * after a win. It registers as the static instance only if none is set. While enabled it listens
 * to game events: play-mode start applies cosmetics, play-mode stop respawns the cat and zeroes
 * the points, and level completion records progress through DataManager. Start calls
 * InitializeLevel, which reads the camera before ResetCat so that the camera target can be set.
 */
using UnityEngine;
using UnityEngine.Events;

public class LevelManager : MonoBehaviour
{
    [Header("Level Library")]
    public LevelLibrary levelLibrary;

    [Header("Prefabs")]
    public GameObject catPrefab;
    public GameObject canvasPrefab;
    public GameObject toolManagerPrefab;
    public GameObject levelMusicPrefab;

    [Header("Tools Allowed")]

    public bool allowFlamethrower = true;
    public bool allowChainsaw = true;
    public bool allowScissorFist = true;

    public static LevelManager instance = null;

    private GameObject cat;
    private Transform catBodyTransform;

    public GameStates state;

    private int points;

    public bool isIntro;
    private GameCamera _gameCamera;
    private bool _flameOn;

    /// <summary>
    /// The spawn point is looked up on every access. Without a Respawn-tagged object the cat spawns
    /// at the world origin.
    /// </summary>
    public Vector3 startPosition
    {
        get
        {
            var respawn = GameObject.FindGameObjectWithTag(TagList.Respawn);
            if (respawn == null)
                return Vector3.zero;
            return respawn.transform.position;
        }
    }

    public GameCamera gameCamera
    {
        get
        {
            return _gameCamera;
        }
    }

    /// <summary>
    /// The component is fetched from the current cat on each access, so it follows the new cat
    /// after ResetCat replaces it.
    /// </summary>
    public CatController catController
    {
        get
        {
            return cat.GetComponent<CatController>();
        }
    }

    public bool flameOn
    {
        get
        {
            return _flameOn;
        }
        set
        {
            _flameOn = value;
        }
    }

    void Awake()
    {
        // A second LevelManager leaves the existing instance in place and stays unregistered.
        if (instance == null)
        {
            instance = this;
        }
    }

    void OnEnable()
    {
        EventManager.StartListening(GameEvent.PlayModeStart, LoadCosmetics);
        EventManager.StartListening(GameEvent.PlayModeStop, ResetCat);
        EventManager.StartListening(GameEvent.PlayModeStop, ResetPoints);
        EventManager.StartListening(GameEvent.LevelComplete, LevelComplete);
    }

    /// <summary>
    /// This removes the same handlers added in OnEnable, so a disabled manager stops reacting to
    /// events.
    /// </summary>
    void OnDisable()
    {
        EventManager.StopListening(GameEvent.PlayModeStart, LoadCosmetics);
        EventManager.StopListening(GameEvent.PlayModeStop, ResetCat);
        EventManager.StopListening(GameEvent.PlayModeStop, ResetPoints);
        EventManager.StopListening(GameEvent.LevelComplete, LevelComplete);
    }

    // Use this for initialization
    void Start()
    {
        InitializeLevel();

        Application.targetFrameRate = 60;
    }

    // Update is called once per frame
    void Update()
    {
        if (catBodyTransform != null)
        {
        }
        // After a win, the time scale drops by the real elapsed time each frame until it is at or
        // below 0.25. At 60 fps that is about 1/60 per frame, so it reaches the floor in roughly
        // 45 frames, or 0.75 seconds. Using unscaled time keeps the slowdown rate independent of
        // the scale being reduced.
        if (state == GameStates.Win)
        {
            if (Time.timeScale > 0.25f)
            {
                Time.timeScale -= Time.unscaledDeltaTime;
            }
        }
        else
        {
            // Every other state resets normal speed on each frame.
            Time.timeScale = 1f;
        }
    }

    public void LoadCosmetics()
    {
        if (!isIntro)
        {
            Debug.Log("Not intro, loading cosmetics.");
            CatCosmetics catCosmetics = cat.GetComponent<CatCosmetics>();
            catCosmetics.EnableSelectedCosmetics();
        }
    }

    public void ResetCat()
    {
        // The previous cat is destroyed before a new one is spawned at startPosition with the
        // prefab's own rotation.
        if (cat != null)
        {
            Destroy(cat);
        }
        cat = (GameObject)Instantiate(catPrefab, startPosition, catPrefab.transform.rotation);
        if (_gameCamera == null)
        {
            Debug.LogError("Main camera does not have game camera script attached");
        }
        else
        {
            // The camera follows the child named "body" rather than the cat's root object.
            catBodyTransform = cat.transform.FindChild("body");
            _gameCamera.SetTarget(catBodyTransform);
        }
    }

    void ResetPoints()
    {
        points = 0;
    }

	/// <summary>
	/// This needs an object tagged MainCamera, whose components are read directly. _gameCamera must
	/// be set before ResetCat, which uses it to assign the camera target.
	/// </summary>
	void InitializeLevel()
    {
        GameObject gameCameraInScene = GameObject.FindGameObjectWithTag(TagList.MainCamera);
        Camera camera = gameCameraInScene.GetComponent<Camera>();
        _gameCamera = gameCameraInScene.GetComponent<GameCamera>();
        
		ResetCat();

        var toolManager = (GameObject)Instantiate(toolManagerPrefab, transform.position + new Vector3(0f, 3f, 0f), Quaternion.identity);

        //if the level is the intro scene
        //Do not create ui
        //Prepare for player observing
        int introWatched = PlayerPrefs.GetInt(PlayerPrefsKeys.INTRO_PLAYED, 0);
        // The skip path runs only in the intro scene once the intro-played preference equals 1. It
        // marks the logo as done, disables the intro player start and skips the intro audio, each
        // only if that object is found. Every other case, including a first viewing of the intro,
        // creates the UI canvas instead.
        if (isIntro && introWatched == 1)
        {
            Debug.Log("Skip Intro");
            IntroLogoHandler logoScript = FindObjectOfType<IntroLogoHandler>();
            IntroPlayerStart playerScript = FindObjectOfType<IntroPlayerStart>();
            IntroAudioHandler audio = FindObjectOfType<IntroAudioHandler>();
            if (logoScript != null)
            {
                logoScript.completed = true;
                logoScript.timeTillSmash = 0f;
            }
            if (playerScript != null)
            {
                playerScript.enabled = false;
            }
            if (audio != null)
                audio.SkipIntro();
        }
        else
        {
            //CREATES Canvases that do all of the UI
            Debug.Log("No event system. Creating default.");
            var canvas = (GameObject)Instantiate(canvasPrefab, Vector3.zero, Quaternion.identity);
        }

        // Level music is created only outside the intro.
        if (!isIntro)
        {
            var levelMusic = (GameObject)Instantiate(levelMusicPrefab, Vector3.zero, Quaternion.identity);
        }
    }

    /// <summary>
    /// Points add up until the PlayModeStop event resets them to zero.
    /// </summary>
    public void AddPoints(int numPoints)
    {
        points += numPoints;
    }

    public int GetPoints()
    {
        return points;
    }

    /// <summary>
    /// Progress is saved only when a scene manager exists and the current pack number is not 0.
    /// </summary>
    void LevelComplete()
    {
        if (SceneManagerSingleton.instance != null)
        {
            int packNumber = SceneManagerSingleton.GetCurrentPackNumber();
            if (packNumber != 0)
            {
                int levelNumber = SceneManagerSingleton.GetCurrentLevelNumber();

                Debug.Log("Save level complete for " + packNumber + " - " + levelNumber);
                DataManager.LevelComplete(packNumber, levelNumber);
            }
            else
            {
                Debug.Log("Pack number returned 0. Not saving level complete data.");
            }
        }
        else
        {
            Debug.Log("No SceneManagerSingleton. Not saving level complete data.");
        }
    }

    /// <summary>
    /// This uses the same guards as LevelComplete, then stores the score and star count for the
    /// current pack and level.
    /// </summary>
    public void SaveLevelScore(int savePoints, int numStars)
    {
        if (SceneManagerSingleton.instance != null)
        {
            int packNumber = SceneManagerSingleton.GetCurrentPackNumber();
            if (packNumber != 0)
            {
                int levelNumber = SceneManagerSingleton.GetCurrentLevelNumber();
                Debug.Log("Save highscore and stars for " + packNumber + " - " + levelNumber + " Score: " + savePoints + ", stars: " + numStars);
                DataManager.SaveLevelScore(packNumber, levelNumber, savePoints, numStars);
            }
            else
            {
                Debug.Log("Pack number returned 0. Not saving score data.");
            }
        }
        else
        {
            Debug.Log("No SceneManagerSingleton. Not saving score data.");
        }
    }
}
