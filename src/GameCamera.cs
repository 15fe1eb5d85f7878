/*
 * A camera that follows a target outside edit mode and draws two parallax backgrounds behind the
 * scene. InitBackgrounds parents two quads to the camera, sizes them to fill the view, and sets a
 * main texture cropped to the screen aspect plus a star texture. Update shifts the main texture's
 * offset as the camera moves away from the level's start position and fades the stars in with
 * height. On PlayModeStop the camera jumps back near the cat controller.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameCamera : MonoBehaviour {
  /// <summary>
  /// Set by the first GameCamera to wake; any later one leaves it unchanged.
  /// </summary>
  public static GameCamera instance = null;
  public GameObject backgroundQuadPrefab;
  GameObject background;
  GameObject backgroundStars;
  public Texture2D backgroundTexture;
  Renderer backgroundRenderer;
  Renderer backgroundRendererStars;
  public Texture2D starsTexture;

  Vector3 startPosition;
  Vector2 tiling;
  Vector2 offset;

  Transform target;

  public float backgroundPower = 8.0f;
  public float cameraSpeed = 5;

  public GameCameraControls controls {
    get { 
      return GetComponent<GameCameraControls>();
    }
  }

  void OnEnable() {
    EventManager.StartListening(GameEvent.PlayModeStop, ResetCamera);
  }

  void OnDisable() {
    EventManager.StopListening(GameEvent.PlayModeStop, ResetCamera);
  }

  public Camera camera {
    get {
      return GetComponent<Camera>();
    }
  }

  void Awake() {
    if (instance == null) {
      instance = this;
    }
  }

  void Start () {
    startPosition = LevelManager.instance.startPosition;
    InitBackgrounds ();
  }

  void FixedUpdate() {
    // Follow is skipped while editing, leaving the camera to pan and zoom controls there.
    if(LevelManager.instance.state != GameStates.Editing && target != null) {
      Vector3 newCamPos = transform.position;
      Vector3 offset = new Vector3 (0, -1.5f, 0);
      // Each step covers cameraSpeed times deltaTime of the remaining gap to a point 1.5 units
      // below the target, for example 5 × 0.02 = 10%, so the camera eases in. Keeping z leaves the
      // zoom alone.
      newCamPos += (target.position + offset - transform.position) * cameraSpeed * Time.deltaTime;
      newCamPos.z = transform.position.z;
      transform.position = newCamPos;
    }
  }

  void Update() {
    // The distance travelled from the level's start drives both backgrounds.
    Vector3 diff = transform.position - startPosition;

    if(backgroundRenderer != null) {
      offset.x = 0.5f - tiling.x * 0.5f;
      offset.y = 0.5f - tiling.y * 0.5f;
      float sheared = diff.x / 100.0f;
      float fSheared = diff.y / 100.0f;
      float start = -0.5f + tiling.x * 0.5f;
      float end = 0.5f - tiling.x * 0.5f;
      float startF = -0.5f + tiling.y * 0.5f;
      float endF = 0.5f - tiling.y * 0.5f;
      // A logistic curve of the travelled distance. At rest the offset sits mid-range, and it
      // approaches start or end as the distance grows either way, so the visible window stays
      // inside the texture. With tiling.x 0.75 the offset runs from 0 to 0.25 (0.125 at rest);
      // with backgroundPower 8 and diff.x 100 it is about 0.222.
      offset.x += (start - end) / (1 + Mathf.Pow (backgroundPower, sheared)) + end;
      offset.y += (startF - endF) / (1 + Mathf.Pow (backgroundPower, fSheared)) + endF;

      backgroundRenderer.material.SetTextureOffset("_MainTex", offset);
    }

    if(backgroundRendererStars != null) {
      Vector2 starOffset = new Vector2 (0, 0);
      // Star offset grows linearly, by tiling divided by 100 per unit moved, which is 0.0075 with
      // tiling 0.75.
      starOffset.x += diff.x * tiling.x / 100;
      starOffset.y += diff.y * tiling.y / 100;
      backgroundRendererStars.material.SetTextureOffset("_MainTex", starOffset);

      float minY = 50;
      float maxY = 80;
      // Stars are invisible below 50 units above the start and fully shown from 80; at 65 alpha is
      // 0.5.
      float alpha = (diff.y - minY) / (maxY - minY);
      alpha = Mathf.Clamp (alpha, 0, 1);
      backgroundRendererStars.material.SetFloat ("_Alpha", alpha);

    }
  }

  void InitBackgrounds() {
    background = Instantiate (backgroundQuadPrefab, Vector3.zero, Quaternion.identity ) as GameObject;
    background.name = "BackgroundQuad";
    background.transform.SetParent (transform);
    background.transform.localPosition = new Vector3(0,0,80);
      
    backgroundStars = Instantiate (backgroundQuadPrefab, Vector3.zero, Quaternion.identity ) as GameObject;
    backgroundStars.name = "BackgroundStarsQuad";
    backgroundStars.transform.SetParent (transform);
    backgroundStars.transform.localPosition = new Vector3(0,0,80);

    float distance = background.transform.localPosition.z;
    // Height that fills the view at distance 80 is 2·tan(fov/2)·80, about 92.4 for a 60° field of
    // view; width follows the screen aspect.
    float quadHeight = 2.0f * Mathf.Tan(Camera.main.fieldOfView * 0.5f * Mathf.Deg2Rad) * distance;
    float quadWidth = quadHeight * Screen.width / Screen.height;  
    background.transform.localScale = new Vector3(quadWidth,quadHeight,1);   
    backgroundStars.transform.localScale = new Vector3(quadWidth,quadHeight,1);   

    backgroundRenderer = background.GetComponent<Renderer>();
    // Negative sorting orders keep both quads behind other renderers, with the stars over the main
    // background.
    backgroundRenderer.sortingOrder = -100;
    backgroundRendererStars = backgroundStars.GetComponent<Renderer>();
    backgroundRendererStars.sortingOrder = -99;

    float screenRatio = (float) Screen.width / Screen.height;
    float textureRatio = (float) backgroundTexture.width / backgroundTexture.height;
    Debug.Log (screenRatio + " " + textureRatio);
    tiling = new Vector2(1, 1);
    offset = new Vector2 (0, 0);
    // Shows only part of the texture along one axis so the visible region matches the screen
    // aspect: a square texture on a 16:9 screen gets tiling.y 0.5625. The 0.75 factor leaves room
    // for the parallax shift, giving (0.75, 0.42) centred at offset (0.125, 0.29).
    if(textureRatio < screenRatio) {
      tiling.y = textureRatio / screenRatio;
    }
    if(textureRatio > screenRatio) {
      tiling.x = screenRatio / textureRatio;
    }
    tiling *= 0.75f;
    offset.x = 0.5f - tiling.x * 0.5f;
    offset.y = 0.5f - tiling.y * 0.5f;

    backgroundRenderer.material.SetTexture ("_MainTex", backgroundTexture);
    backgroundRenderer.material.SetTexture ("_EmissionMap", backgroundTexture);
    backgroundRenderer.material.SetTextureScale ("_MainTex", tiling);
    backgroundRenderer.material.SetTextureOffset ("_MainTex", offset);

    backgroundRendererStars.material.SetTexture ("_MainTex", starsTexture);
    backgroundRendererStars.material.SetTexture ("_EmissionMap", starsTexture);
  }

  void ResetCamera() {
    Vector3 offset = new Vector3 (0, -4.5f, 0);
    // Places the camera 4.5 units below the cat controller and keeps the current z.
    MoveToPosition (LevelManager.instance.catController.transform.position + offset);
  }

  public void SetTarget(Transform newTarget) {
    target = newTarget;
  }

  public void MoveToPosition(Vector3 newPosition) {
    // Only x and y change, so the current zoom is kept.
    transform.position = new Vector3 (newPosition.x, newPosition.y, transform.position.z);
  }
}
