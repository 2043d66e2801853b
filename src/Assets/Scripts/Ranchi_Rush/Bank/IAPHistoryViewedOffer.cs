/*
 * One offer view in IAPHistory, with the match-3 level and time it was seen.
 */
using System;
using GameDevWare.Serialization;

[Serializable]
[TypeSerializer(typeof(IAPHistoryViewedOfferSerializer))]
public class IAPHistoryViewedOffer
{
    [ExtendedDataMember("id")]
    public string OfferId;

    [ExtendedDataMember("lvl")]
    public int Level;

    [ExtendedDataMember("time")]
    public int ViewUnixTime;
}
