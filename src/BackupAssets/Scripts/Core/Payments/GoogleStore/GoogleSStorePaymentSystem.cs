/*
 * Google Play implementation of MobileStorePaymentSystem, supplying platform name "android", the
 * "gp." transaction id prefix and the receipt payload.
 */
using System;
using UnityEngine;

public class GoogleSStorePaymentSystem : MobileStorePaymentSystem
{
	protected override string GetPayload(string receiptString)
	{
		GoogleReceipt receipt = null;

		try
		{
			receipt = new GoogleReceipt(receiptString);
		}
		catch (Exception ex)
		{
			Debug.LogError("TrackIOSPurchase parse receipt error: " + ex);
		}

		// A receipt that fails to parse is logged and gives a null payload instead of an
		// exception.
		var payload = receipt == null ? null : receipt.Payload;
		return payload;
	}

	protected override string GetPlatformName()
	{
		return "android";
	}

	protected override string GetInternalTxnId(string externalTxnId)
	{
		// For example, external id "1000" becomes "gp.1000".
		return string.Format("gp.{0}", externalTxnId);
	}
    
	public override int GetPaymentMethodId()
	{
		throw new NotImplementedException("GetPaymentMethodId not implemented");
	}
}
