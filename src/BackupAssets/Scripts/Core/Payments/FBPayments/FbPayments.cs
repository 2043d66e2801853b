/*
 * Buys a ProductItem through the Facebook pay dialog at base URL + "opengraph/" + product key +
 * ".html". Unlike FBPaymentSystem, it grants the rewards on the client as soon as the dialog
 * returns a completed payment, then reports the sale to the server.
 */
using Facebook.Unity;
using SimpleJSON;
using UnityEngine;

public static class FbPayments
{
    public static void BuyProduct(ProductItem data)
    {
        string url = ConstantsNetwork.GetBaseURL() + "opengraph/" + data.LocalProductData.ProductKey + ".html";
        Debug.Log(url);
        FB.Canvas.Pay(
          url,
          "purchaseitem",
          1,
          null,
          null,
          null,
          null,
          null,
          (IPayResult result) =>
          {
              if (!result.Cancelled && result.Error == null)
              {
                  bool success = false;

                  // RawResult must hold a "response" object whose status is "completed"; anything
                  // else returns without granting.
                  var jsonRes = JSON.Parse(result.RawResult);
                  JSONClass response = jsonRes["response"].AsObject;
                  if (string.Compare((string)response["status"],"completed") == 0)
                  {
                      success = true;
                  }
                  if (!success)
                  {
                      return;
                  }

                  data.LocalProductData.RewardsList.ReceiveAllRewards(isPurchased:true);

                  var valueTotal = data.LocalProductData.Price;

                  // The price string is sent both as price and as total, in USD.
                  MonoSingleton<Assets.Scripts.Server.Server>.Instance.SaveMoney(data.LocalProductData.ProductKey, data.LocalProductData.Price.ToString(), "USD", valueTotal.ToString());
              }
          });
    }
}
