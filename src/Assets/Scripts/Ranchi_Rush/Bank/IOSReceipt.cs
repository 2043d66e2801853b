/*
 * Unpacks a store receipt that nests JSON inside strings, logging each field as it goes. The outer
 * object gives Store, TransactionID and Payload. Payload is parsed again to get json and
 * signature. Then json is parsed once more to reach orderId.
 */
using UnityEngine;
using System;
using SimpleJSON;

public class IOSReceipt
{
	public string Payload { get; private set; }
	public string JSON { get; private set; }
	public string Signature { get; private set; }
	public string OrderId { get; private set; }

	public IOSReceipt(string receiptString)
	{
		JSONNode o = JSONNode.Parse(receiptString);
		string store = (string) o["Store"];
		Debug.Log("Store: " + store);

		string transactionId = (string)o["TransactionID"];
        Debug.Log("TransactionID: " + transactionId);

		Payload = (string) o["Payload"];
		Debug.Log("Payload: " + Payload);

	    // Payload is a JSON string inside the outer JSON, so it needs its own parse.
	    JSONNode payloadJSON = JSONNode.Parse(Payload);

		JSON = (string) payloadJSON["json"];
		Debug.Log("JSON: " + JSON);

		Signature = (string) payloadJSON["signature"];
		Debug.Log("Signature: " + Signature);

	    // The "json" field is parsed a third time just to read orderId.
	    JSONNode jsonJSON = JSONNode.Parse((string) payloadJSON["json"]);

		OrderId = (string) jsonJSON["orderId"];
		Debug.Log("OrderId: " + OrderId);
	}

	/// <summary>
	/// A receipt with a null or empty orderId is treated as a test purchase.
	/// </summary>
	public bool IsTestPurchase()
	{
		return String.IsNullOrEmpty(OrderId);
	}
}
