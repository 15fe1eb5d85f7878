/*
 * Serializable kinds of purchasable item, with None for no purchase.
 */
using System;

[Serializable]
public enum PurchaseableType
{
    None,
    Costume,
    LevelPack
}
