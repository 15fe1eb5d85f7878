/*
 * Spawns blood effect prefabs on request and sets up each one's script or renderer. The first
 * Awake stores a static instance for other code to call, and later copies leave it unchanged.
 */
using UnityEngine;

/// <summary>
/// This class is used as the intermediate between the game code and the blood effects prefabs.
/// </summary>
public class BloodManager : MonoBehaviour
{

    public GameObject bloodSpurtPrefab;
    public GameObject bloodStringPrefab;
    public GameObject bloodDecalPrefab;
    public GameObject bloodFlingPrefab;

    public static BloodManager instance = null;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// The string is created at the origin and places itself each frame from both transforms plus
    /// offsets given in each transform's local space.
    /// </summary>
    public void SpawnBloodString(Transform transformA, Transform transformB, Vector3 offsetA, Vector3 offsetB)
    {
        GameObject bloodString = (GameObject)Instantiate(bloodStringPrefab, Vector3.zero, Quaternion.identity);
        BloodString bloodStringScript = bloodString.GetComponent<BloodString>();
        bloodStringScript.transformA = transformA;
        bloodStringScript.transformB = transformB;
        bloodStringScript.localOffsetA = offsetA;
        bloodStringScript.localOffsetB = offsetB;

    }

    /// <summary>
    /// The decal becomes a child of parent and is drawn one sorting order above targetSortingOrder,
    /// so it shows over a sprite using that order.
    /// </summary>
    public void AttachBloodDecal(Transform parent, Vector3 newLocalPosition, int targetSortingOrder)
    {
        GameObject bloodDecal = (GameObject)Instantiate(bloodDecalPrefab, Vector3.zero, Quaternion.identity);
        bloodDecal.transform.SetParent(parent);
        bloodDecal.transform.localPosition = newLocalPosition;

        // A random angle in -360..360 degrees, applied as a world rotation after parenting.
        Quaternion newRotation = new Quaternion();
        newRotation.eulerAngles = new Vector3(0, 0, Random.Range(-360f, 360f));

        bloodDecal.transform.rotation = newRotation;

        SpriteRenderer renderer = bloodDecal.GetComponent<SpriteRenderer>();

        renderer.sortingOrder = targetSortingOrder + 1;

    }

    public void SpawnBloodFling(Vector3 pos, Vector3 normal)
    {
        GameObject go = (GameObject)Instantiate(bloodFlingPrefab, Vector3.zero, Quaternion.identity);
        BloodFling script = go.GetComponent<BloodFling>();

        // movementVector takes the normal before it is normalized, so the fling's drift speed
        // still scales with the normal's length.
        script.transform.position = pos;
        script.movementVector = normal;
        normal.Normalize();

        // Atan2 gives the normal's angle from the x axis, and subtracting 90 turns the sprite's up
        // axis toward it, e.g. normal (1,0) gives rot_z 0 and a z rotation of -90.
        float rot_z = Mathf.Atan2(normal.y, normal.x) * Mathf.Rad2Deg;
        script.transform.rotation = Quaternion.Euler(0f, 0f, rot_z - 90);

    }
}
