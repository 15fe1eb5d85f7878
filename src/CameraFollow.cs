/*
 * Drives a level editor camera and the play and win states for one scene. In editing it places a
 * selection overlay on the chosen object and turns mouse presses into dragging, rotating or
 * panning. In other states it follows a target and widens or narrows the view. On a win it slows
 * time, zooms in and fades a blackout before showing retry and next buttons. Each frame it also
 * points an on-screen marker at an off-screen goal. Other code switches states through setState,
 * editPlayButton, retry and nextLevel.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CameraFollow : MonoBehaviour
{
	public enum GameStatesOld { Editing, Playing, Win };

	public GameObject target;
	/// <summary>
	/// Fraction of the remaining distance covered each frame while following: 0.1 by default, and
	/// 0.03 once setTarget is called.
	/// </summary>
	float transitionSpeed = 0.1f;
	public GameObject spawnableControls;
	GameObject selectedSpawnable;
	public UnityEngine.UI.Image blackout;
	float blackoutTime;
	public UnityEngine.UI.Image retryButton;
	public UnityEngine.UI.Image nextButton;
	public EventSystem eventSystem;
	public UnityEngine.UI.Image editPlayImage;
	public Sprite playSprite;
	public Sprite stopSprite;
	
	
	private LevelManagerOld manager;
	bool dragging = false, rotating = false, panning = false;
	Vector3 spawnablePosition = Vector3.zero;
	Vector3 dragStartPosition = Vector3.zero;
	Vector3 startRotation = Vector3.zero, startPosition = Vector3.zero;

	/// <summary>
	/// Starts as Editing, since that is the enum's first value.
	/// </summary>
	GameStatesOld currentState;
	public RectTransform goalPointer;
	Transform goalTransform;

	/// <summary>
	/// Value the real orthographic size eases toward; it is pinned to 10 while editing.
	/// </summary>
	float targetOrthographicSize = 10f;
	void Start ()
	{
		spawnableControls.SetActive(false);
		// The level manager is read from the main camera, not from this object.
		manager = Camera.main.GetComponent<LevelManagerOld>();
		resetEditControls();
	}
	

	void Update ()
	{
		if(currentState == GameStatesOld.Editing) {
			Camera.main.orthographicSize = 10;
			targetOrthographicSize = 10;
			if(selectedSpawnable != null) {
				spawnableControls.transform.position = selectedSpawnable.transform.position;
				spawnableControls.SetActive(true);

				
			}
			else{
			spawnableControls.SetActive(false);
			}
			
			// Presses over UI elements are ignored, so panels don't deselect or pan the scene.
			if (Input.GetMouseButtonDown(0)) {
				Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				RaycastHit hit;
				bool countsAsClick = false;

				if(!EventSystem.current.IsPointerOverGameObject()) {
				if (Physics.Raycast(ray, out hit, 100)) {
					Flamethrower controller = hit.collider.gameObject.GetComponent< Flamethrower >();
					if (controller) {
						
						dragging = true;
						
						selectedSpawnable = controller.gameObject;
												countsAsClick = true;

					} else {
						Debug.Log("Game Object: " + hit.collider.gameObject);
						// The rotate handle is found by object name; it reads the current
						// selection's rotation, so a selection must already exist when the handle
						// is hit.
						if(hit.collider.gameObject.name == "rotateArrows"){
						rotating = true;
						countsAsClick = true;
						dragStartPosition = Input.mousePosition;
						startRotation = selectedSpawnable.transform.rotation.eulerAngles;
						}
						// A hit on this icon only counts as a click, so the selection is kept and
						// no pan starts.
						if(hit.collider.gameObject.name == "FlameIcon") {
							
							countsAsClick = true;
						}
					}

				}
				// A miss, or a hit on anything else, clears the selection and starts panning from
				// this mouse position.
				if(!countsAsClick) {
					selectedSpawnable = null;
					panning = true;
					dragStartPosition = Input.mousePosition;
				}
				}
			}

			
			if (Input.GetMouseButtonUp(0)) {
				resetEditControls();
			}
			
			if (dragging && selectedSpawnable != null) {
				spawnablePosition = Input.mousePosition;
				// Depth is set to the negated camera z, which lands on the z = 0 plane when the
				// camera sits on negative z facing forward.
				spawnablePosition.z = Camera.main.transform.position.z * -1.0f;
				Vector3 camPoint = Camera.main.ScreenToWorldPoint(spawnablePosition);
				// Subtracting the remainder snaps toward zero on a 0.5 grid: 3.7 becomes 3.5 and
				// -3.7 becomes -3.5.
				camPoint.x = (camPoint.x - (camPoint.x % 0.5f));
				camPoint.y = (camPoint.y - (camPoint.y % 0.5f));
				selectedSpawnable.transform.position = camPoint;
			}

			if(rotating) {
				// Each pixel of vertical mouse travel adds one degree, snapped down in steps of
				// 22.5: a start of 0 and a rise of 50 px gives 50 - 5 = 45 degrees.
				float rotateAmount = Input.mousePosition.y - dragStartPosition.y;
				Vector3 startRot = startRotation;
				startRot.z += rotateAmount;
				startRot.z -= (startRot.z % 22.5f);
				selectedSpawnable.transform.eulerAngles = startRot;
			}

			if(panning) {
				Vector3 startPos = startPosition;
				// Moves by 0.05 units per pixel against the mouse, so a 20 px drag to the right
				// translates the camera 1 unit left. The start point is reset each frame, making
				// the pan incremental.
				startPos += (dragStartPosition - Input.mousePosition) * 0.05f;
				startPos.z = 0;
				transform.Translate(startPos);
				dragStartPosition = Input.mousePosition;
			}
			
		}


		if (currentState == GameStatesOld.Playing) {
			spawnableControls.SetActive(false);

		}
		if(currentState == GameStatesOld.Win) {
			//anim speed to 0, zoom to level, retry/(next) options
			if(Time.timeScale > 0.25f) Time.timeScale -= Time.unscaledDeltaTime;
			if(targetOrthographicSize > 5) targetOrthographicSize -= Time.unscaledDeltaTime;
			blackout.enabled = true;
			Color blackColor = blackout.color;
			// Lerp clamps blackoutTime to 0..1, so alpha goes from -1, through 0 at 0.5, to 1 at
			// 1.0. Because deltaTime is scaled, the fade slows with the time scale.
			blackColor.a = Mathf.Lerp(-1, 1, blackoutTime);
			blackout.color = blackColor;
			blackoutTime += (Time.deltaTime * 0.5f);
			// Buttons appear only after a further 0.25 past full black.
			if(blackoutTime >= 1.25f) {
				retryButton.enabled = true;
				nextButton.enabled = true;
			}

		}

		if (currentState != GameStatesOld.Editing && target != null) {
			Vector3 rectangleTargetPosition = this.transform.position;
			// Eases toward the target while keeping the camera's own z, so the camera never moves
			// in depth.
			rectangleTargetPosition += (target.transform.position - this.transform.position) * transitionSpeed;
			rectangleTargetPosition.z = this.transform.position.z;
			this.transform.position = rectangleTargetPosition;

			Vector3 cameraPoint = Camera.main.WorldToViewportPoint(target.transform.position);
			// If the target leaves the middle 80% of the viewport, the zoom target grows by 0.2
			// per frame. Otherwise it shrinks by 0.1 per frame while the view is larger than 10.
			if(cameraPoint.x < 0.1f || cameraPoint.x > 0.9f || cameraPoint.y < 0.1f || cameraPoint.y > 0.9f) {
				targetOrthographicSize += 0.2f;
			} else if(Camera.main.orthographicSize > 10) {
				targetOrthographicSize -= 0.1f;
			}

			
		}
		// Closes the gap by 10 × deltaTime of it each frame, a framerate-scaled exponential ease.
		Camera.main.orthographicSize += ((targetOrthographicSize - Camera.main.orthographicSize) * 10f) * Time.deltaTime;

		if(goalTransform != null) {
			Vector3 goalPoint = Camera.main.WorldToScreenPoint(goalTransform.position);

			if(goalPoint.x < 0 || goalPoint.x > Screen.width || goalPoint.y < 0 || goalPoint.y > Screen.height){
				// Turns the screen offset into a pointer angle. With dx = dy = 100 this gives 45,
				// then -45 + 90 = 45. With dx = dy = -100 it gives 45, then 180 is subtracted
				// because the goal is below, giving -135, and wrapping adds 360 for 225.
				float childRot = Mathf.Atan((goalPoint.x - goalPointer.position.x) / (goalPoint.y - goalPointer.position.y)) * Mathf.Rad2Deg;
				childRot *= -1;
				childRot += 90;
				if(goalPoint.y < goalPointer.position.y) {
					childRot -= 180;
				}
				if(childRot < 0) {
					childRot += 360;
				}
				goalPointer.eulerAngles = new Vector3(0, 0, childRot);
				// The pointer is pinned to the screen edge nearest the goal.
				goalPoint.x = Mathf.Clamp( goalPoint.x, 0, Screen.width );
				goalPoint.y = Mathf.Clamp( goalPoint.y, 0, Screen.height );
				goalPoint.z = 0;
				goalPointer.position = goalPoint;
				goalPointer.gameObject.GetComponent< UnityEngine.UI.Image >().enabled = true;
			}
			else {
				goalPointer.gameObject.GetComponent< UnityEngine.UI.Image >().enabled = false;
			}
		}
		else {
			// The goal is fetched from the manager each frame until one is available.
			goalTransform = manager.getCurrentGoalTransform();
		}
	}
	
	public void setTarget(GameObject newTarget) {
		target = newTarget;
		// A new target is followed more slowly than the default.
		transitionSpeed = 0.03f;
	}
	public void setState(GameStatesOld newState) {
		currentState = newState;
		// Changing state drops any drag, rotate or pan in progress and hides the win buttons.
		resetEditControls();
	}
	public GameStatesOld getState() {
		return currentState;
	}

	public void setSelectedSpawnable(GameObject newSelected) {
		selectedSpawnable = newSelected;
	}

	public void resetEditControls() {
		dragging = false;
		rotating = false;
		panning = false;
		retryButton.enabled = false;
		nextButton.enabled = false;
	}

	public void retry() {
		manager.reset();
		blackoutTime = 0f;
		// Returns straight to editing and undoes the win effects. The time scale and zoom target
		// set during the win are not touched here.
		currentState = GameStatesOld.Editing;
		blackout.enabled = false;
		editPlayImage.sprite = playSprite;
		spawnableControls.SetActive(false);
		selectedSpawnable = null;
	}

	public void nextLevel() {
		// Resetting runs before the manager advances, so the next level starts from editing state.
		retry();
		manager.nextLevel();
	}

	/// <summary>
	/// Toggles only between Editing and Playing, so it does nothing in Win. Stopping play also
	/// resets the level. The argument must be a GameObject with an Image whose sprite shows the
	/// next action.
	/// </summary>
	public void editPlayButton(Object button) {
		if(currentState == GameStatesOld.Editing) {
			setState(GameStatesOld.Playing);
			((GameObject)(button)).GetComponent<UnityEngine.UI.Image>().sprite = stopSprite; 
		}
		else if(currentState == GameStatesOld.Playing) {
			setState(GameStatesOld.Editing);
			manager.reset();
			((GameObject)(button)).GetComponent<UnityEngine.UI.Image>().sprite = playSprite;
		}
	}
	
	
}
