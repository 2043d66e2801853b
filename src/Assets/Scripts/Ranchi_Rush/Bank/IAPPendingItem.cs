/*
 * Holds one store purchase waiting for server validation: the store product, its receipt payload
 * and the deposit request sent to the server.
 */
using UnityEngine;

public class IAPPendingItem
{
    public UnityEngine.Purchasing.Product Product { get; set; }
    public string Payload { get; set; }
    public JSONObject DepositData { get; set; }

    public IAPPendingItem()
    {
    }
}
