/*
 * Runs the intro level's tutorial overlay as a chain of flag-and-timestamp stages polled in
 * Update. IntroPlayerStart starts the chain by calling CameraAngle1Set. Overlay1 then fades in and
 * out, the stop button is pressed, the toolbar slides up, and overlay2 fades in while the code
 * waits for the user to drop the spawnable the camera controls hold. After the drop, that object
 * glides to the IntroPlayerStart target while the play button scales in. The LevelComplete event
 * hides the mode buttons and records in PlayerPrefs that the intro was played.
 */
using UnityEngine;
using UnityEngine.UI;

public class IntroCanvasHandler : CanvasHandler
{
    public CanvasGroup overlay1;
    public CanvasGroup overlay2;

    public RectTransform playButtonTransform;
    public AnimationCurve playButtonScaleCurve;

    Vector2 virtualToolbarPos;
    Vector2 targetToolsPosition;

    float startTime;
    
    bool cameraAngle1Set;
    float cameraAngle1Time;

    bool overlay1Set;
    float overlay1Time;

    bool catReset;
    float catResetTime;

    bool waitingForUserToPlaceFlamethrower;
    Vector3 flamethrowerPosStart = Vector3.zero;
    Vector3 flamethrowerPosEnd = Vector3.zero;

    bool flamethrowerPlaced;
    float flamethrowerTime;

    GameObject placedFlamethrower;

    bool showEditAndPlayButtons;

    bool introFadeComplete;

    private void OnEnable()
    {
        EventManager.StartListening(GameEvent.LevelComplete, LevelComplete);
    }

    private void OnDisable()
    {
        EventManager.StopListening(GameEvent.LevelComplete, LevelComplete);
    }
 
    // Use this for initialization
    protected override void Start ()
    {
        base.Start();

        // The toolbar starts 1.25 screen heights below its anchor, so it stays off screen until
        // targetToolsPosition is set to zero.
        virtualToolbarPos = new Vector2(0f, -Screen.height * 1.25f);

        targetToolsPosition = virtualToolbarPos;

        startTime = Time.time;

        overlay1.alpha = 0;
        overlay2.alpha = 0;
        blackoutGroup.alpha = 1;
    }

    protected override void Update()
    {
        base.Update();

        if(!introFadeComplete)
        {
            if(blackoutGroup.alpha > 0)
            {
                blackoutGroup.alpha -= Time.deltaTime;
            }
            else
            {
                introFadeComplete = true;
            }
        }

        //Firstly - Animate in our toolbar
        virtualToolbarPos += (targetToolsPosition - virtualToolbarPos) * 0.1f;
        // The line above closes 10% of the remaining gap per frame, so after 10 frames about 35%
        // (0.9^10) of the distance is left; the speed therefore depends on frame rate.
        toolbarGroup.GetComponent<RectTransform>().anchoredPosition = virtualToolbarPos;

        // Until the flamethrower has been dropped, both mode groups are forced invisible every
        // frame.
        if(!showEditAndPlayButtons)
        {
            editModeGroup.alpha = 0;
            playModeGroup.alpha = 0;
        }

        // Stage 1: half a second after CameraAngle1Set, overlay1 fades in at 1 per second while
        // the blackout rises at half that rate.
        if(cameraAngle1Set && Time.time - cameraAngle1Time > 0.5f)
        {
            overlay1.alpha += Time.deltaTime;
            blackoutGroup.alpha += Time.deltaTime * 0.5f;
            if(overlay1.alpha >= 1)
            {
                cameraAngle1Set = false;
                overlay1Set = true;
                overlay1Time = Time.time;
            }
        }

        // Stage 2: overlay1 holds for one second, then fades out with the blackout; once it is
        // gone, the stop button is pressed and the toolbar is shown.
        if(overlay1Set && Time.time - overlay1Time > 1.0f)
        {
            overlay1.alpha -= Time.deltaTime;
            blackoutGroup.alpha -= Time.deltaTime * 0.5f;
            if (overlay1.alpha <= 0)
            {
                overlay1Set = false;

                //Click the stop button first off
                StopButtonClicked();
                toolbarGroup.alpha = 1f;
                catReset = true;
                catResetTime = Time.time;
            }
        }

        // Stage 3: one second later the toolbar target moves on screen and overlay2 fades in
        // without enabling its raycast blocking.
        if(catReset && Time.time - catResetTime > 1.0f)
        {
            targetToolsPosition = new Vector2(0f, 0f);
            catReset = false;
            waitingForUserToPlaceFlamethrower = true;
            StartCoroutine(UITools.FadeGroupIn(overlay2, 2.0f, null, false));
        }

        if (waitingForUserToPlaceFlamethrower)
        {
            // The held spawnable is re-read every frame; a mouse release while nothing is held
            // does nothing.
            GameObject placed = GameCamera.instance.controls.currentSpawnable;
            if (placed != null)
            {
                placedFlamethrower = placed;
                if (Input.GetMouseButtonUp(0)) //On a single click drop the flamethrower
                {
                    Debug.Log("Dropping Flamethrower");
                    waitingForUserToPlaceFlamethrower = false;
                    flamethrowerPlaced = true;
                    flamethrowerTime = Time.time;

                    //Start lerping flamethrower
                    IntroPlayerStart ips = FindObjectOfType<IntroPlayerStart>();
                    if(ips != null)
                    {
                        flamethrowerPosStart = placedFlamethrower.transform.position;
                        flamethrowerPosEnd = ips.flamethrowerTargetPos.transform.position;
                    }

                    StartCoroutine(UITools.FadeGroupOut(overlay2, 2.0f));
                    // Sending the toolbar target back below the screen makes it ease away again.
                    targetToolsPosition = new Vector2(0f, -Screen.height * 1.25f);

                    GameCamera.instance.controls.DeselectSpawnable();
                }
            }
        }

        if(flamethrowerPlaced && Time.time - flamethrowerTime > 0.5f)
        {
            showEditAndPlayButtons = true;
            editModeGroup.alpha = 1;

            float time = (Time.time - flamethrowerTime) - 0.5f; //Subtract 0.5 so the flamethrower doesn't start moving until 0.5s after the user has dropped it
            // SmoothStep eases from 0 to 1 over the second after the delay, giving 0.5 at time
            // 0.5; this stage ends once time reaches 1.
            float lerp = Mathf.SmoothStep(0f, 1f, time);

            placedFlamethrower.transform.position = Vector3.Lerp(flamethrowerPosStart, flamethrowerPosEnd, lerp);
            playButtonTransform.localScale = Vector3.one * playButtonScaleCurve.Evaluate(time);

            if(time >= 1)
            {
                flamethrowerPlaced = false;
            }
        }
    }

    void LevelComplete()
    {
        flamethrowerPlaced = false;
        showEditAndPlayButtons = false;
        editModeGroup.alpha = 0;
        playModeGroup.alpha = 0;

        // Stores 1 under the intro-played key.
        PlayerPrefs.SetInt(PlayerPrefsKeys.INTRO_PLAYED, 1);
    }

    public void CameraAngle1Set()
    {
        Debug.Log("Camera Angle 1 Set");
        cameraAngle1Set = true;
        cameraAngle1Time = Time.time;
    }
}
