/*
 * App Store implementation of MobileStorePaymentSystem, supplying the platform name, transaction
 * id prefix and receipt payload.
 */
using System;
using UnityEngine;

public class AppStorePaymentSystem : MobileStorePaymentSystem
{
	protected override string GetPayload(string receiptString)
	{
		AppStoreReceipt receipt = null;

		try
		{
			receipt = new AppStoreReceipt(receiptString);
		}
		catch (Exception ex)
		{
			Debug.LogError("TrackIOSPurchase parse receipt error: " + ex);
		}

		// A receipt that fails to parse is logged and yields a null payload instead of an
		// exception.
		var payload = receipt == null ? null : receipt.Payload;
		return payload;
	}

	protected override string GetPlatformName()
	{
		return "ios";
	}
	
	protected override string GetInternalTxnId(string externalTxnId)
	{
		// For example, external id "1000" becomes "gc.1000".
		return string.Format("gc.{0}", externalTxnId);
	}

	public override int GetPaymentMethodId()
	{
		throw new NotImplementedException("GetPaymentMethodId not implemented");
	}
}
