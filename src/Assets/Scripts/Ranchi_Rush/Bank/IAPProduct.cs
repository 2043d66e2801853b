/*
 * Describes a purchasable product, built either from one entry of the products config JSON or from
 * a special offer. It keeps the key, the rewards, the USD price and the type. Price, currency and
 * readiness are virtual, so a subclass can replace the fixed USD values with store data. It also
 * reports coin counts taken from the rewards.
 */
using SimpleJSON;
using System;
using System.Linq;

public class IAPProduct
{
    public IAPProduct(JSONNode jsonClass)
    {
        Key = (string)jsonClass["productKey"];
        // Config products record purchase history under their own key, while offers supply a
        // separate history key.
        HistoryKey = Key;

        RewardsList = new RewardsList(jsonClass["rewards"].AsArray);

        PriceUSD = jsonClass["price"].AsFloat;
        // The numeric "type" field is cast straight to the enum, so the config's integers must
        // match the enum's values.
        Type = (IAPProductType)jsonClass["type"].AsInt;
    }

    public IAPProduct(ISpecialOfferProduct specialOfferProduct)
    {
        Key = specialOfferProduct.GetProductKey();
        HistoryKey = specialOfferProduct.GetHistoryKey();
        RewardsList = specialOfferProduct.GetRewardList();

        PriceUSD = specialOfferProduct.GetUSDPrice();
        OfferVersion = specialOfferProduct.GetOfferVersion();

        // Offers are always typed OfferProduct, so they never enter the storage's bank list.
        Type = IAPProductType.OfferProduct;

        PreviousKey = specialOfferProduct.GetPreviousProductKey();
    }

    public string Key { get; private set; }
    public string HistoryKey { get; private set; }
    public RewardsList RewardsList { get; private set; }
    public float PriceUSD { get; private set; }

    public int OfferVersion { get; private set; }
    public string PreviousKey { get; private set; }
    public IAPProductType Type { get; private set; }

    public bool IsOfferProduct { get { return Type == IAPProductType.OfferProduct; } }

    public virtual bool IsProductInitialized()
    {
        // With fixed USD prices there is nothing to wait for, so the base product is always ready.
        return true; 
    }

    public virtual string GetPrice()
    {
        return PriceUSD.ToString();
    }

    public virtual string GetCurrency()
    {
        return "USD";
    }

    /// <summary>
    /// Counts only the dedicated coins reward, and returns 0 when the list has none.
    /// </summary>
    public int GetCoinsValue()
    {
        CoinsReward tmpReward = RewardsList.GetCoinsReward();

        if (tmpReward == null)
        {
            return 0;
        }

        return tmpReward.GetAmount();
    }

    public int GetTotalCoinsValue()
    {
        // Sums GetCoinsValue over every reward, so a non-coin reward can add to this total as well
        // as the coins reward.
        return RewardsList.Rewards.Sum(x => x.GetCoinsValue());
    }
}
