/*
 * Defines serialisable data for one store product, together with a concrete UnityEvent<string>
 * type used for its purchase callback.
 */
using UnityEngine;
using System;
using UnityEngine.Purchasing;

[System.Serializable]
public class UnityEventString : UnityEngine.Events.UnityEvent<string> { } //needed for purchaseables.cs

[System.Serializable]
public class Purchaseable {

    public string productTitle = string.Empty;
    [TextArea(1, 3)]
    public string productDescription = string.Empty;
    public string productID = string.Empty;
    public int levelPackNumber = -1;
    public ProductType productType = ProductType.NonConsumable;
    public PurchaseableType purchaseableType;

    public UnityEventString onPurchasedCallback;
}
