/// <summary>
/// Purchase details as strings: localized price, currency code, external transaction id.
/// </summary>
public class MetaData
{
    public string localizedPrice;
    public string currencyCode;
    public string externalTxnId;
}
