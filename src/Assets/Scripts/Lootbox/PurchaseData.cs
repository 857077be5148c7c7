/*
 * Serializable record for one store product, as PurchaseHandler returns it by ID.
 */
using UnityEngine;

[System.Serializable]
public class PurchaseData
{
    public string ID;
    public string Title;
    public string Price;
    public string Description;
    public int Quantity;
    public bool isConsumable;
    public bool isBought;
}
