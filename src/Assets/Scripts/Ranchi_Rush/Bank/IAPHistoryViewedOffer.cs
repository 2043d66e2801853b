using GameDevWare.Serialization;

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
