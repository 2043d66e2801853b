/*
 * Adds store purchase to a special offer. The JSON gives the store product id, the key of the
 * replaced product and a USD price. The IAP product itself is looked up by the offer's own Id.
 * Availability, the shown prices and buying all go through that lookup. Each one falls back or
 * does nothing when the product is missing.
 */
using Assets.Scripts.Core;
using SimpleJSON;

// An offer paid with real money: it is bought as its own store product, in place of the bank product it replaces.
public class StoreSpecialOffer : SpecialOffer, ISpecialOfferProduct
{
    public string ProductId { get; private set; }
    public string PreviousProductKey { get; private set; }
    public float PriceUSD { get; private set; }

    protected override void InitByJSON(JSONNode json)
    {
        base.InitByJSON(json);

        // The previousProductId value is kept as PreviousProductKey and is later used as a lookup
        // key in ProductsStorage.
        ProductId = (string)json["productId"];
        PreviousProductKey = (string)json["previousProductId"];
        PriceUSD = json["price"].AsFloat;
    }

    public override bool IsAvailableOnLocation(SpecialOfferLocation location)
    {
        if (!base.IsAvailableOnLocation(location))
            return false;

        IAPProduct product = GetIAPProduct();
        // A product the store has not initialized hides the offer.
        if (product == null || !product.IsProductInitialized())
            return false;

        // Repeatable offers stay available. One-time offers hide once the purchase history
        // contains the product.
        return !OneTimePurchase || !StorageController.Instance.IAPHistory.IsProductPurchased(product);
    }

    public override string GetLocalizedOldPriceText()
    {
        IAPProduct previous = GetPreviousIAPProduct();
        // The old price is the replaced product's price and currency, joined by a space.
        return previous == null ? base.GetLocalizedOldPriceText() : previous.GetPrice() + " " + previous.GetCurrency();
    }

    public override string GetLocalizedNewPriceText()
    {
        IAPProduct product = GetIAPProduct();
        return product == null ? base.GetLocalizedNewPriceText() : product.GetPrice() + " " + product.GetCurrency();
    }

    public override void Use()
    {
        IAPProduct product = GetIAPProduct();
        if (product != null)
        {
            IapController.Instance.BuyProductID(product);
        }
    }

    public IAPProduct GetIAPProduct()
    {
        return IapController.Instance.ProductsStorage.GetItemByProductKey(GetProductKey());
    }

    public IAPProduct GetPreviousIAPProduct()
    {
        return IapController.Instance.ProductsStorage.GetItemByProductKey(PreviousProductKey);
    }

    public string GetProductKey()
    {
        // The storage lookup and the purchase history both use the offer Id, while the mobile
        // store gets ProductId.
        return Id;
    }

    public string GetHistoryKey()
    {
        return Id;
    }

    public string GetMobileStoreKey()
    {
        return ProductId;
    }

    public string GetPreviousProductKey()
    {
        return PreviousProductKey;
    }

    public RewardsList GetRewardList()
    {
        return RewardsList;
    }

    public float GetUSDPrice()
    {
        return PriceUSD;
    }

    public int GetOfferVersion()
    {
        return OfferVersion;
    }
}
