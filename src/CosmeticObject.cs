/*
 * Asset for one cosmetic: its name doubles as the PlayerPrefs selection key, and a
 * purchaseableIndex of -1 means no linked purchase.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "CosmeticObject", menuName = "Cats in Heat/Cosmetics Object", order = 11)]
public class CosmeticObject : ScriptableObject
{
    public string name = string.Empty;
    public Sprite previewImage;
    [HideInInspector]
    public int purchaseableIndex = -1;

}
