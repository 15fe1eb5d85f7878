using UnityEngine;

/// <summary>
/// Holds the prefab of each tool the player can place, and clears placed tools.
/// </summary>
public class ToolManager : MonoBehaviour
{
    [Header("Tool Prefabs")]
    public GameObject flamethrowerPrefab;
    public GameObject chainsawPrefab;
    public GameObject scissorFistPrefab;

    public static ToolManager instance = null;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    public void DeleteAllTools()
    {
        PlaceableTool[] tools = FindObjectsOfType<PlaceableTool>();
        Debug.Log("Deleting " + tools.Length + " tools");
        for (int i = 0; i < tools.Length; i++)
        {
            Destroy(tools[i].gameObject);
        }
    }
}
