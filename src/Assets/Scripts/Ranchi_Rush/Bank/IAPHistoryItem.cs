/*
 * One product's purchase record inside IAPHistory, updated by AddNewPurchase and saved under the
 * short keys in its attributes.
 */
using System;
using GameDevWare.Serialization;

[Serializable]
[TypeSerializer(typeof(IAPHistoryItemSerializer))]
public class IAPHistoryItem
{
    [ExtendedDataMember("key")]
    public string ProductKey;

    [ExtendedDataMember("count")]
    public int PurchaseCount;

    [ExtendedDataMember("price")]
    public float Price;

    [ExtendedDataMember("ver")]
    public int OfferVersion;

    [ExtendedDataMember("time")]
    public int LastPurchaseUnixTime;
}
