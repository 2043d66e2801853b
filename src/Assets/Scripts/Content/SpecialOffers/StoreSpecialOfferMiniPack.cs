/*
 * The pack is configured from JSON with an id, a store product id and a dollar price. On each use
 * it is resolved to an IAP product by its id, and pricing, sold-out state and buying all go
 * through that product.
 */
using SimpleJSON;

// A real-money pack inside a combined offer; it is sold out once bought in the offer's current version.
public class StoreSpecialOfferMiniPack : SpecialOfferMiniPack, ISpecialOfferProduct
{
    public string Id { get; private set; }
    public string ProductId { get; private set; }
    public float PriceUSD { get; private set; }

    protected override void InitByJSON(JSONNode json, int offerVersion)
    {
        // Base fields are read first; this pack then adds its own three keys.
        base.InitByJSON(json, offerVersion);

        Id = (string)json["id"];
        ProductId = (string)json["productId"];
        PriceUSD = json["price"].AsFloat;
    }

    public override bool IsInitialized()
    {
        IAPProduct product = GetIAPProduct();
        return product != null && product.IsProductInitialized();
    }

    public override bool IsSoldOut()
    {
        // Sold-out state comes from the saved purchase history of the resolved product.
        return Assets.Scripts.Core.StorageController.Instance.IAPHistory.IsProductPurchased(GetIAPProduct());
    }

    public override string GetLocalizedNewPriceText()
    {
        IAPProduct product = GetIAPProduct();
        // Without a product the base price text is used; otherwise the store price and currency
        // are joined by a space.
        return product == null ? base.GetLocalizedNewPriceText() : product.GetPrice() + " " + product.GetCurrency();
    }

    public override void Use()
    {
        IAPProduct product = GetIAPProduct();
        // Buying is skipped when the product is unknown or already bought.
        if (product != null && !IsSoldOut())
        {
            IapController.Instance.BuyProductID(product);
        }
    }

    public IAPProduct GetIAPProduct()
    {
        return IapController.Instance.ProductsStorage.GetItemByProductKey(Id);
    }

    public string GetProductKey()
    {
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
        return null;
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
