// Stand-in for the touch-gesture library: recognizers added to TouchKit are updated each frame
// from the engine stand-in's Input. One-finger rotation reports the angle the pointer turns around
// targetPosition (clockwise positive); pinch reports the change in distance between two touches.
// Written for this project from the game's calls; not the library's code.
using System;
using System.Collections.Generic;
using UnityEngine;

public class TouchKit : MonoBehaviour
{
    static TouchKit instance;
    readonly List<TKAbstractGestureRecognizer> recognizers = new List<TKAbstractGestureRecognizer>();

    static TouchKit Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("TouchKit");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<TouchKit>();
            }
            return instance;
        }
    }

    public static void addGestureRecognizer(TKAbstractGestureRecognizer recognizer) { Instance.recognizers.Add(recognizer); }

    void Update()
    {
        foreach (TKAbstractGestureRecognizer recognizer in recognizers.ToArray()) recognizer.Recognize();
    }

    internal static new void Reset() { instance = null; }
}

public abstract class TKAbstractGestureRecognizer
{
    internal abstract void Recognize();
}

public class TKOneFingerRotationRecognizer : TKAbstractGestureRecognizer
{
    public Vector2 targetPosition;
    public float deltaRotation;
    public event Action<TKOneFingerRotationRecognizer> gestureRecognizedEvent;

    bool tracking;
    float lastAngle;

    internal override void Recognize()
    {
        Vector2 pointer;
        if (Input.touchCount == 1) pointer = Input.GetTouch(0).position;
        else if (Input.touchCount == 0 && Input.GetMouseButton(0)) pointer = Input.mousePosition;
        else { tracking = false; return; }

        float angle = Mathf.Atan2(pointer.y - targetPosition.y, pointer.x - targetPosition.x) * Mathf.Rad2Deg;
        deltaRotation = tracking ? -Mathf.DeltaAngle(lastAngle, angle) : 0f;
        bool began = !tracking;
        tracking = true;
        lastAngle = angle;
        if ((began || deltaRotation != 0f) && gestureRecognizedEvent != null) gestureRecognizedEvent(this);
    }
}

public class TKPinchRecognizer : TKAbstractGestureRecognizer
{
    public float deltaScale;
    public event Action<TKPinchRecognizer> gestureRecognizedEvent;

    bool tracking;
    float lastDistance;

    internal override void Recognize()
    {
        if (Input.touchCount < 2) { tracking = false; return; }
        float distance = Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);
        deltaScale = tracking ? distance - lastDistance : 0f;
        bool moved = tracking && deltaScale != 0f;
        tracking = true;
        lastDistance = distance;
        if (moved && gestureRecognizedEvent != null) gestureRecognizedEvent(this);
    }
}
