/*
 * Shows a smoothed frame rate and frame time, refreshed every 30 frames.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPSCanvas : MonoBehaviour {
  public Text fpsText;

  float timeLastFrame = 0.0f;
  float deltaTime = 0.0f;

  void Start () {
  }

  void Update () {
    // Moves 10% toward each new frame time: 0.02 and a new 0.03 give 0.021.
    deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
    float msec = deltaTime * 1000.0f;
    float fps = 1.0f / deltaTime;

    if(Time.frameCount % 30 == 0) {
      fpsText.text = "FPS: " + fps.ToString ("F2") + " ms: " + msec.ToString("F2");
    }
  }
}
