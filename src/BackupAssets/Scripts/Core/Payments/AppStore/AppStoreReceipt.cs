/*
 * Parses a JSON receipt string, reading its Store, TransactionID and Payload fields and logging
 * each; Store is logged but not kept.
 */
using UnityEngine;

public class AppStoreReceipt
{
	public string Payload { get; private set; }
	public string TransactionId { get; private set; }

	public AppStoreReceipt(string receiptString)
	{
		var receipt = SimpleJSON.JSONNode.Parse(receiptString);

		var store = (string)receipt["Store"];
		Debug.Log("Store: " + store);

		TransactionId = (string)receipt["TransactionID"];
		Debug.Log("TransactionID: " + TransactionId);

		Payload = (string)receipt["Payload"];
		Debug.Log("Payload: " + Payload);
	}
}
