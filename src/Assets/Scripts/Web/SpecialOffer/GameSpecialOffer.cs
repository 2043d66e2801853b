/*
 * Is an offer paid with game coins, with both prices read from JSON strings. Use tries to spend
 * Price coins. On success it grants all rewards, saves and tracks the purchase. On failure it
 * opens the bank popup, whose callback shows this offer again.
 */
using SimpleJSON;
using System;

public class GameSpecialOffer : SpecialOffer
{
    public int PreviousPrice { get; set; }

    public int Price
    {
        get;
        set;
    }

    protected override void InitByJSON(JSONNode json)
    {
        base.InitByJSON(json);

        // Convert.ToInt32 turns a null string into 0 and throws FormatException on non-numeric
        // text.
        PreviousPrice = Convert.ToInt32((string)json["previousPrice"]);
        Price = Convert.ToInt32((string)json["price"]);
    }

    public override string GetLocalizedOldPriceText()
    {
        return PreviousPrice.ToString();
    }
    
    public override string GetLocalizedNewPriceText()
    {
        return Price.ToString();
    }
    
    public override void Use()
    {
        if (MonoSingleton<GameController>.Instance.TrySpendCoins(Price, PurchaseCategory.None, "-"))
        {
            // Отдаем награды
            RewardsList.ReceiveAllRewards();

            // Если все прошло - сохраняемся
            MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.SaveAll(false, false);

            // Трекаем покупку
            if (MonoSingleton<AnalyticsController>.HasInstance)
            {
                MonoSingleton<AnalyticsController>.Instance.TrackSpecialOfferPurchase(this);
            }
        }
        else
        {
            // When coins are short, the bank popup opens; once it closes, OnBankPopupCallback
            // shows this offer again.
            var window = UIMainController.Instance.GetWindow<UIBankPopup>("BankPopup");
            window.OpenPopup(OnBankPopupCallback);
            return;
        }
        return;
    }

    private void OnBankPopupCallback(PopupCallbackParameters parameters)
    {
        MonoSingleton<GameController>.Instance.SpecialOffers.ShowSpecialOffer(this, true);
    }
}
