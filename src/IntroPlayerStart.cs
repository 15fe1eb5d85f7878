/*
 * Player start for the intro level: raises the cardboard box into place, then starts play mode and
 * the camera angle that begins IntroCanvasHandler's tutorial.
 */
using UnityEngine;

public class IntroPlayerStart : PlayerStart 
{
    public AnimationCurve boxMoveCurve;
    public GameObject cameraAngleCatAndGoal;
    public GameObject flamethrowerTargetPos;

    Vector3 startPosition;
    Vector3 endPosition;

    float startTime;

    bool boxLowered = false;
    float boxLoweredTime;

    float cameraAngle1Time;
    bool cameraAngle1Set;

    bool displayOverlay1;

    protected override void Start()
    {
        base.Start();
        endPosition = cardboardBox.transform.position;
        // The box's placed position becomes the end point, and it starts 30 units lower.
        cardboardBox.transform.Translate(0f, -30f, 0f);
        startPosition = cardboardBox.transform.position;
        startTime = Time.time;
    }

    protected override void Update()
    {
        if(!boxLowered)
        {
            if(LevelManager.instance.catController != null)
            {
                // The cat is hidden every frame until the box finishes rising.
                LevelManager.instance.catController.HideRenderers();
            }

            float time = (Time.time - startTime);
            // Halving the elapsed time makes the rise take two seconds.
            time *= 0.5f;

            float boxLerp = boxMoveCurve.Evaluate(time);

            cardboardBox.transform.position = Vector3.Lerp(startPosition, endPosition, boxLerp);

            if(time >= 1)
            {
                boxLowered = true;
                LevelManager.instance.catController.ShowRenderers();
                // Once the box is in place, the cat is shown and play mode is started through the
                // canvas handler.
                if(CanvasHandler.instance != null)
                {
                    CanvasHandler.instance.PlayButtonClicked();
                }
                boxLoweredTime = Time.time;
            }
        }
        
        if(boxLowered)
        {
            // Two seconds after the box lands, the camera turns to cameraAngleCatAndGoal, once
            // only.
            if(!cameraAngle1Set && Time.time - boxLoweredTime > 2.0f)
            {
                GameCamera.instance.SetTarget(cameraAngleCatAndGoal.transform);
                GameCamera.instance.cameraSpeed = 3f;

                cameraAngle1Set = true;
                cameraAngle1Time = Time.time;
                
                // The cast requires the active canvas handler to be an IntroCanvasHandler; any
                // other type throws InvalidCastException.
                if(CanvasHandler.instance != null)
                {
                    ((IntroCanvasHandler)CanvasHandler.instance).CameraAngle1Set();
                }
            }
                        
            // The base update runs only after the box is lowered.
            base.Update();
        }
    }
}
