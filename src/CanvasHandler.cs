using UnityEngine;

/// <summary>
/// The level's UI on the canvas prefab: play and stop, the toolbar that places tools, text popups
/// and the settings panel.
/// </summary>
public class CanvasHandler : MonoBehaviour
{
    public static CanvasHandler instance = null;

    [Header("Canvas Groups")]
    public CanvasGroup playModeGroup;
    public CanvasGroup editModeGroup;
    public CanvasGroup toolbarGroup;
    public CanvasGroup blackoutGroup;
    public CanvasGroup settingsGroup;

    [Header("Toolbar Buttons")]
    public GameObject flamethrowerButton;
    public GameObject chainsawButton;
    public GameObject scissorFistButton;

    [Header("Prefabs")]
    public GameObject textPopupPrefab;

    GameObject draggingObject;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    // Use this for initialization
    protected virtual void Start()
    {
        // Only the tools the level allows are offered on the toolbar.
        flamethrowerButton.SetActive(LevelManager.instance.allowFlamethrower);
        chainsawButton.SetActive(LevelManager.instance.allowChainsaw);
        scissorFistButton.SetActive(LevelManager.instance.allowScissorFist);

        // A level opens in edit mode.
        UITools.ShowGroup(editModeGroup);
        UITools.HideGroup(playModeGroup);
    }

    // Update is called once per frame
    protected virtual void Update()
    {
    }

    public void PlayButtonClicked()
    {
        Debug.Log("Play");
        LevelManager.instance.state = GameStates.Playing;
        EventManager.TriggerEvent(GameEvent.PlayModeStart);
        UITools.ShowGroup(playModeGroup);
        UITools.HideGroup(editModeGroup);
    }

    public void StopButtonClicked()
    {
        Debug.Log("Stop");
        LevelManager.instance.state = GameStates.Editing;
        EventManager.TriggerEvent(GameEvent.PlayModeStop);
        UITools.ShowGroup(editModeGroup);
        UITools.HideGroup(playModeGroup);
    }

    public void PopupText(string text)
    {
        Debug.Log("Popup: " + text);
        GameObject popup = (GameObject)Instantiate(textPopupPrefab, Vector3.zero, Quaternion.identity);
        popup.transform.SetParent(transform, false);
        popup.GetComponent<TextPopup>().SetText(text);
    }

    public void SetDraggingObject(GameObject newDraggingObject)
    {
        draggingObject = newDraggingObject;
    }

    public void SettingsCloseButtonClicked()
    {
        UITools.HideGroup(settingsGroup);
    }

    // TOOLBAR: a pressed tool button spawns that tool under the pointer, held by the camera controls.
    public void FlamethrowerButtonPressed()
    {
        SpawnTool(ToolManager.instance.flamethrowerPrefab);
    }

    public void ChainsawButtonPressed()
    {
        SpawnTool(ToolManager.instance.chainsawPrefab);
    }

    public void ScissorFistButtonPressed()
    {
        SpawnTool(ToolManager.instance.scissorFistPrefab);
    }

    void SpawnTool(GameObject toolPrefab)
    {
        Vector3 mPos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, GameCamera.instance.transform.position.z * -1);
        Vector3 worldPos = GameCamera.instance.camera.ScreenToWorldPoint(mPos);
        GameObject tool = (GameObject)Instantiate(toolPrefab, worldPos, toolPrefab.transform.rotation);
        Debug.Log("Spawned " + tool.name);

        GameCamera.instance.controls.SetSelectedSpawnable(tool);
        SetDraggingObject(tool);
    }
}
