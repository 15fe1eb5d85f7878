using UnityEngine;

/// <summary>
/// Links a cosmetic item to the object on the cat that shows it.
/// </summary>
[System.Serializable]
public class CosmeticGameObjectPair
{
    public string name;
    public CosmeticObject cosmeticObject;
    public GameObject targetObject;
}
