/*
 * Drives the logo smash that ends the intro and reveals the main menu, as stages flagged in
 * Update. The LevelComplete event points the camera at the bottom logo and asks the
 * IntroAudioHandler on the same object to play the fill on the next beat; that handler then calls
 * BeginLogoSmash with the fill's duration. The top logo waits half that time and drops onto the
 * bottom logo over the other half. After that the scene is cleared, the camera shakes with
 * lightning, and the logo flies and scales into the upper left of the view while the main menu
 * fades in.
 */
using UnityEngine;

public class IntroLogoHandler : MonoBehaviour
{      
    public GameObject logo;
    public GameObject logoTop;
    public GameObject logoBottom;
    public GameObject logoBlood;
    public SpriteRenderer lightning01;

    public GameObject logoTopCameraFocus;
    public GameObject logoBottomCameraFocus;

    public CanvasGroup bloodOnCamera;

    public GameObject bloodPrefab;

    public ParticleSystem[] flameParticles;

    public AnimationCurve cameraShakeCurve;
    public AnimationCurve logoMoveCurve;
    public AnimationCurve menuFadeCurve;
    public AnimationCurve lightningCurve;

    public float timeTillSmash = 0.65f;

    /// <summary>
    /// When this is already true at Start, the pre-drop countdown is skipped.
    /// </summary>
    public bool completed;
    float completedTime;

    bool shakeCamera;
    float shakeTime;

    bool moveLogoInit;
    bool moveLogo;
    float moveLogoTime;

    Vector3 topStartPos = Vector3.zero;

    IntroAudioHandler audioHandler;

    float fillTime;

    Vector3 logoStartPosition = Vector3.zero;
    Vector3 logoStartScale = Vector3.zero;
    Vector3 logoTargetPosition = Vector3.zero;
    Vector3 logoTargetScale = Vector3.zero; 

    private void OnEnable()
    {
        EventManager.StartListening(GameEvent.LevelComplete, LevelComplete);
    }

    private void OnDisable()
    {
        EventManager.StopListening(GameEvent.LevelComplete, LevelComplete);
    }

    // Use this for initialization
    void Start ()
    {
        audioHandler = GetComponent<IntroAudioHandler>();
        topStartPos = logoTop.transform.position;
        UITools.HideGroup(MainMenu.instance.mainMenu);
        bloodOnCamera.alpha = 0;
        logoBlood.SetActive(false);
        lightning01.enabled = false;
        if (completed) timeTillSmash = 0f;
    }
	
	// Update is called once per frame
	void Update ()
    {
		if(completed)
        {            
            if(timeTillSmash <= 0f)
            {
                // The drop takes half the fill time: a 2 s fill clip gives waitForFillTime 1.9 s,
                // so the countdown lasts 0.95 s and the drop another 0.95 s, ending as
                // IntroAudioHandler starts the main loop.
                float puppetLerp = (Time.time - completedTime) / (fillTime * 0.5f);

                Vector3 newPos = Vector3.Lerp(topStartPos, logoBottom.transform.position, puppetLerp);
                logoTop.transform.position = newPos;

                if (puppetLerp >= 1f)
                {
                    completed = false;
                    GameCamera.instance.SetTarget(logoTopCameraFocus.transform);
                    
                    shakeCamera = true;
                    shakeTime = Time.time;

                    logoTop.GetComponent<SpriteRenderer>().enabled = false;
                    logoBottom.GetComponent<SpriteRenderer>().enabled = false;
                    logoBlood.SetActive(true);
                    bloodOnCamera.alpha = 1;
                    ExplodeAllBurgers();

                    FlameOn();
                }
            }
            else
            {
                // completedTime is reset on every countdown frame, so the drop is timed from the
                // frame the countdown ends.
                timeTillSmash -= Time.deltaTime;
                completedTime = Time.time;
            }
        }

        if(shakeCamera)
        {
            float camShakeLerp = cameraShakeCurve.Evaluate(Time.time - shakeTime);

            // Each frame the camera is placed at the focus point and 15 units back along its local
            // z before the random offset is added, so offsets never accumulate.
            GameCamera.instance.transform.position = logoTopCameraFocus.transform.position;
            GameCamera.instance.transform.Translate(0,0,-15);
            GameCamera.instance.transform.Translate(new Vector3(Random.Range(-camShakeLerp, camShakeLerp), Random.Range(-camShakeLerp, camShakeLerp), 0));

            float lightningLerp = lightningCurve.Evaluate(Time.time - shakeTime);
            lightning01.color = new Color(1f, 1f, 1f, lightningLerp);
            lightning01.enabled = true;

            // The shake ends on the first frame the curve evaluates to zero or below, so the curve
            // must start above zero for any shake to show.
            if(camShakeLerp <= 0)
            {
                GameCamera.instance.transform.position = logoTopCameraFocus.transform.position;
                GameCamera.instance.transform.Translate(0, 0, -15);
                // The last pose is set without a random offset, then the GameCamera component is
                // disabled and the camera is left in that pose for the logo flight.
                GameCamera.instance.GetComponent<GameCamera>().enabled = false;
                lightning01.enabled = false;
                shakeCamera = false;
                moveLogoInit = true;
            }
        }

        // Runs once and measures the logo's target in world space on the plane 15 units in front
        // of the camera, the same distance the shake sets.
        if(moveLogoInit)
        {
            Vector3 viewTarget = GameCamera.instance.camera.ViewportToWorldPoint(new Vector3(0.25f, 0.8f, 15));
            Debug.DrawRay(viewTarget, Vector3.up, Color.red);
            Debug.DrawRay(viewTarget, Vector3.right, Color.red);

            Vector3 bottomLeft = GameCamera.instance.camera.ViewportToWorldPoint(new Vector3(0.025f, 0.5f, 15));
            // The span from 2.5% to 47.5% of the viewport width, 45% of it, is the width the logo
            // should fill.
            Vector3 bottomRight = GameCamera.instance.camera.ViewportToWorldPoint(new Vector3(0.475f, 0.5f, 15));

            Bounds bounds = logoBottom.GetComponent<Renderer>().bounds;
            Vector3 logoTopRight = bounds.center + bounds.extents;
            Vector3 logoBottomLeft = bounds.center - bounds.extents;

            Debug.DrawRay(logoTopRight, Vector3.up, Color.green);
            Debug.DrawRay(logoTopRight, Vector3.right, Color.green);
            Debug.DrawRay(logoBottomLeft, Vector3.up, Color.green);
            Debug.DrawRay(logoBottomLeft, Vector3.right, Color.green);

            float logoLeft = logoBottomLeft.x;
            float logoRight = logoTopRight.x;

            float camLeft = bottomLeft.x;
            float camRight = bottomRight.x;

            float logoWidth = logoRight - logoLeft;
            float camWidth = camRight - camLeft;

            // The scale comes from the bottom logo's world width: a 9-unit span and a 6-unit logo
            // give 1.5, so the whole logo is scaled by 1.5.
            float scaleRatio = camWidth / logoWidth;

            logoStartPosition = logo.transform.position;
            logoStartScale = logo.transform.localScale;
            logoTargetPosition = viewTarget;
            logoTargetScale = logo.transform.localScale * scaleRatio;

            moveLogoInit = false;
            moveLogo = true;
            moveLogoTime = Time.time;
        }
        
        if(moveLogo)
        {
            // The 0.75 factor stretches the flight to about 1.33 s, and both curves are read over
            // 0 to 1.
            float time = (Time.time - moveLogoTime) * 0.75f;

            float logoMoveLerp = logoMoveCurve.Evaluate(time);
            float menuFadeLerp = menuFadeCurve.Evaluate(time);

            logo.transform.position = Vector3.Lerp(logoStartPosition, logoTargetPosition, logoMoveLerp);
            logo.transform.localScale = Vector3.Lerp(logoStartScale, logoTargetScale, logoMoveLerp);
            

            // ShowGroup sets alpha to 1 and makes the menu interactable every frame; the next line
            // replaces that alpha with the fade curve's value.
            UITools.ShowGroup(MainMenu.instance.mainMenu);
            MainMenu.instance.mainMenu.alpha = Mathf.Lerp(0, 1, menuFadeLerp);

            bloodOnCamera.alpha = 1 - time;

            if(time >= 1f)
            {
                moveLogo = false;
            }
        }
    }

    /// <summary>
    /// Called once at the smash. Each GameObject whose name contains Burger gets one blood splat at
    /// its position, randomly rotated about X and scaled 1 to 4, and is then destroyed; any other
    /// object with a non-kinematic Rigidbody2D is destroyed without blood.
    /// </summary>
    void ExplodeAllBurgers()
    {
        GameObject[] objects = FindObjectsOfType<GameObject>();
        for (int i = 0; i < objects.Length; i++)
        {
            //Burgers explode - other loose physics objects are removed
            if (objects[i].name.Contains("Burger"))
            {
                for(int s=0; s<1; ++s)
                {
                    GameObject blood = (GameObject)Instantiate(bloodPrefab, objects[i].transform.position, Quaternion.identity);
                    blood.transform.Rotate(Random.Range(0f, 360f), 90f, 0f);
                    float bloodSize = Random.Range(1f, 4f);
                    blood.transform.localScale = new Vector3(bloodSize, bloodSize, bloodSize);
                }
                                
                Destroy(objects[i]);
            }
            else
            {
                Rigidbody2D rigid = objects[i].GetComponent<Rigidbody2D>();
                if(rigid != null && rigid.isKinematic == false)
                {
                    Destroy(objects[i]);
                }
            }
            
        }
    }

    void FlameOn()
    {
        for(int i=0; i<flameParticles.Length; ++i)
        {
            // EmissionModule is a view onto its particle system, so enabling it on the local copy
            // takes effect.
            ParticleSystem.EmissionModule em = flameParticles[i].emission;
            em.enabled = true;
        }
    }

    void LevelComplete()
    {
        Debug.Log("Level Complete");
        GameCamera.instance.SetTarget(logoBottomCameraFocus.transform);
        GameCamera.instance.cameraSpeed = 2f;
        // The smash is not started here; it starts when IntroAudioHandler calls BeginLogoSmash
        // after waiting for the beat.
        audioHandler.FillOnNextBeat();
    }

    /// <summary>
    /// Called by IntroAudioHandler as the fill starts; splits the fill time evenly between the
    /// pre-drop wait and the drop.
    /// </summary>
    public void BeginLogoSmash(float waitForFillTime)
    {
        completed = true;
        completedTime = Time.time;
        fillTime = waitForFillTime;
        timeTillSmash = fillTime * 0.5f;        
    }

}
