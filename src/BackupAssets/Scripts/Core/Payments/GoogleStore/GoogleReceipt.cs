/*
 * Unpacks a Google Play receipt nested in three JSON levels: the outer receipt gives TransactionID
 * and Payload, Payload holds json and signature, and json holds orderId. Parse errors propagate
 * out of the constructor.
 */
using UnityEngine;

public class GoogleReceipt
{
    public string Payload { get; private set; }
    public string JSON { get; private set; }
    public string Signature { get; private set; }
    public string TransactionId { get; private set; }
    public string OrderId { get; private set; }

    public GoogleReceipt(string receiptString)
    {
        var receipt = SimpleJSON.JSONNode.Parse(receiptString);

        var store = (string)receipt["Store"];
        Debug.Log("Store: " + store);

        TransactionId = (string)receipt["TransactionID"];
        Debug.Log("TransactionID: " + TransactionId);

        Payload = (string)receipt["Payload"];
        Debug.Log("Payload: " + Payload);

        var psPayload = SimpleJSON.JSONNode.Parse(Payload);

        JSON = (string)psPayload["json"];
        Debug.Log("JSON: " + JSON);

        Signature = (string)psPayload["signature"];
        Debug.Log("Signature: " + Signature);

        var jsonJSON = SimpleJSON.JSONNode.Parse((string)psPayload["json"]);
        OrderId = (string)jsonJSON["orderId"];
        Debug.Log("OrderId: " + OrderId);
    }

    public bool IsTestPurchase()
    {
        // An empty or null orderId is treated as a test purchase.
        return string.IsNullOrEmpty(OrderId);
    }
}
