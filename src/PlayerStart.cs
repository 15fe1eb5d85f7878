using UnityEngine;

/// <summary>
/// The cat's start point. It sits on the Respawn-tagged object, with the cardboard box the cat
/// starts in.
/// </summary>
public class PlayerStart : MonoBehaviour
{
    public GameObject cardboardBox;

    // Use this for initialization
    protected virtual void Start()
    {
    }

    // Update is called once per frame
    protected virtual void Update()
    {
    }
}
