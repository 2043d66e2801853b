/*
 * Implements IPaymentSystem for Facebook canvas payments. BuyProduct opens the Facebook pay dialog
 * and reports only Error, Canceled or Pending; goods are granted later, when CheckPaymentsOnServer
 * receives the server's payment list. Each newly seen completed payment id is stored in _payments
 * as ConsumedOnClient and its items are granted through the IapController.
 * GetConsumedOnClientPaymentIds moves those ids to WaitingForServer as it yields them, and
 * OnPaymentsConsumedOnServer marks every waiting one ConsumedOnServer, so ids must be enumerated
 * before the server acknowledgement is applied.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Events;

public class FBPaymentSystem : IPaymentSystem
{
    private IapController _iapController;
    /// <summary>
    /// The result handler reads this field when it runs, so it calls whichever callback the latest
    /// BuyProduct stored.
    /// </summary>
    private UnityAction<IAPProduct, TXN_RESULT> _buyCallback;

    /// <summary>
    /// Keyed by payment id; an id already present is never granted again by CheckPaymentsOnServer.
    /// </summary>
    private Dictionary<string, FBPayment> _payments = new Dictionary<string, FBPayment>();

    public void InitializePaymentSystem(IapController iapController)
    {
        _iapController = iapController;
        _iapController.OnPaymentSystemInitialized();
    }

    public bool IsInitialized()
    {
        return _iapController != null;
    }

    public void BuyProduct(IAPProduct iapProduct, UnityAction<IAPProduct, TXN_RESULT> callback = null)
    {
        var fbProduct        = iapProduct as FBProduct;
        // The shape base URL + "fb/" + FBKey + ".html" is what GetProductIdFromUrl strips back to
        // a key.
        var fbUrl            = ConstantsNetwork.GetBaseURL() + "fb/" + fbProduct.FBKey + ".html";
        _buyCallback = callback;


        FB.Canvas.Pay(
            fbUrl,
            "purchaseitem",
            1,
            null,
            null,
            null,
            null,
            null,
            (IPayResult result) =>
            {
                if (ResourceManager.GetGeneralSettings().DebugMode)
                {
                    Debug.Log("PAYMENT ERROR INFO = " + result.Cancelled + " " + (result.Error ?? "null") + " " + result.ErrorCode);
                    Debug.Log(result.RawResult);
                }

                // Schedules a server check through InvokeHelper with a delay argument of 3,
                // whatever the payment outcome.
                InvokeHelper.Invoke(() =>
                {
                    GameServer.Instance.CheckServer();
                }, 3);
                if (result.Error != null)
                {
                    EventHelper.SafeCall(_buyCallback, iapProduct, TXN_RESULT.Error);
                }
                else if (result.Cancelled)
                {
                    EventHelper.SafeCall(_buyCallback, iapProduct, TXN_RESULT.Canceled);
                }
                else
                {
                    _iapController.ShowThankForPurchaseWindow();
                    // Success is reported as Pending because items are granted only when server
                    // payment data reaches CheckPaymentsOnServer.
                    EventHelper.SafeCall(_buyCallback, iapProduct, TXN_RESULT.Pending);
                }
            });
        
        AddSendTxnEvent(iapProduct);
    }

    public int GetPaymentMethodId()
    {
        throw new NotImplementedException("GetPaymentMethodId not implemented");
    }

    /// <summary>
    /// An iterator: statuses change only as the caller enumerates, so a partly enumerated result
    /// leaves the rest ConsumedOnClient. Ids already WaitingForServer are yielded again, so an
    /// unacknowledged batch is resent.
    /// </summary>
    public IEnumerable<string> GetConsumedOnClientPaymentIds()
    {
        foreach (var kvp in _payments)
        {
            var payment = kvp.Value;
            if (payment.Status == FBPaymentStatus.ConsumedOnClient || payment.Status == FBPaymentStatus.WaitingForServer)
            {
                payment.Status = FBPaymentStatus.WaitingForServer;
                yield return payment.Id;
            }               
        }
    }

    public void OnPaymentsConsumedOnServer()
    {
        foreach (var kvp in _payments)
        {
            var payment = kvp.Value;
            if (payment.Status == FBPaymentStatus.WaitingForServer)
            {
                payment.Status = FBPaymentStatus.ConsumedOnServer;
                if (ResourceManager.GetGeneralSettings().DebugMode)
                    Debug.LogWarningFormat("FB payment proccessed on server (id: {0})", payment.Id);
            }
        }
    }

    public void CheckPaymentsOnServer(JSONArray paymentsData)
    {
        if (paymentsData == null || paymentsData.Count == 0)
            return;
        
        Debug.Log(paymentsData.Count);
        
        for (var i = 0; i < paymentsData.Count; i++)
        {
            // Entries with a missing or different status are skipped; only "completed" payments
            // grant goods.
            if(string.Compare((string)paymentsData[i]["status"], "completed") != 0)
                continue;

            var paymentId = (string) paymentsData[i]["id"];
            // Empty ids and ids already recorded are skipped, so repeated server data does not
            // grant twice.
            var added = !string.IsNullOrEmpty(paymentId) && AddPayment(paymentId);
            if(!added)
                continue;

            var testing = paymentsData[i]["test"].AsInt == 1;
            var items = paymentsData[i]["items"].AsArray;
            for (var j = 0; j < items.Count; j++)
            {
                var fbProductKey = GetProductIdFromUrl((string)items[j]["product"]);
                var quantity = items[j]["quantity"].AsInt;
                var iapProduct = _iapController.ProductsStorage.GetFbProductByFBKey(fbProductKey);
                
                if (ResourceManager.GetGeneralSettings().DebugMode)
                    Debug.LogWarningFormat("FB payment received (id: {0}, product: {1}, quantity: {2})", fbProductKey, iapProduct, quantity);
                
                // Grants once per unit, e.g. quantity 3 calls OnProductPurchased three times with
                // the same payment id.
                for (var q = 0; q < quantity; q++)
                    OnProductPurchased(iapProduct, paymentId, testing);
            }
        }
        
        // Saves after the whole batch, including when nothing new was granted.
        MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.SaveAll(adsSave: false);
    }

	private void OnProductPurchased(IAPProduct iapProduct, string paymentId, bool testing)
	{
	    var price = iapProduct.PriceUSD;
	    var metaData = new MetaData {localizedPrice = price.ToString(), currencyCode = "USD"};
        _iapController.OnProductPurchased(iapProduct, metaData);

        {
            var eventInfo = new Dictionary<string, object> { { "fb_level", MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.Progress.Match3Level }, { "itemId", iapProduct.Key } };

            // Test payments still grant the product but send no Facebook analytics.
            if (!testing)
            {
                FB.LogPurchase(price, "USD", eventInfo);

                try
                {
                    // The event name uses the key's last character, e.g. key "coins_3" logs
                    // "purchased_coint_pack_3"; an empty key makes Substring throw, and the empty
                    // catch drops only this event.
                    var num = iapProduct.Key.Substring(iapProduct.Key.Length - 1, 1);
                    var text2 = "purchased_coint_pack_" + num;
                    var eventInfo2 = eventInfo;
                    FB.LogAppEvent(text2, null, eventInfo2);
                }
                catch
                {
                }
            }
        }
	}
    
    private string GetProductIdFromUrl(string url)
    {
        // Example: base URL + "fb/gems_1.html" becomes "gems_1"; each Replace removes every
        // occurrence, not just a prefix or suffix.
        return url.Replace(".html", string.Empty).Replace("fb/", string.Empty).Replace(ConstantsNetwork.GetBaseURL(), string.Empty);
    }

    public bool IsRestorePurchasesRequired()
    {
        return false;
    }
    
    public void RestorePurchases() { }

    public IAPProduct CreateProductByStoreData(JSONNode jsonClass)
    {
        return new FBProduct(jsonClass);
    }
    public IAPProduct CreateProductBySpecialOffer(ISpecialOfferProduct specialOfferProduct)
    {
        return new FBProduct(specialOfferProduct);
    }
    
    /// <summary>
    /// Returns true only for a new id, which starts as ConsumedOnClient.
    /// </summary>
    private bool AddPayment(string id)
    {
        if (!_payments.ContainsKey(id))
        {
            _payments.Add(id, new FBPayment(id));
            _payments[id].Status = FBPaymentStatus.ConsumedOnClient;
            return true;
        }

        return false;
    }
    
    private void AddSendTxnEvent(IAPProduct iapProduct)
    {
        var metaData = new MetaData
        {
            localizedPrice = iapProduct.GetPrice(),
            currencyCode = iapProduct.GetCurrency()
        };

    }

    private void AddTxnResultEvent(IAPProduct iapProduct, int txnStatus, string externalTxnId)
    {
        var metaData = new MetaData
        {
            localizedPrice = iapProduct.GetPrice(),
            currencyCode = iapProduct.GetCurrency(),
            externalTxnId = externalTxnId,
        };

    }
}
