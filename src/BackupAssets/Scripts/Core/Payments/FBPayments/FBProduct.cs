/*
 * IAPProduct whose FBKey comes from the product key or the special offer's mobile store key, and
 * is used in Facebook pay URLs.
 */
using SimpleJSON;

public class FBProduct : IAPProduct
{
    public string FBKey { get; set; }

    public FBProduct(JSONNode jsonClass) : base(jsonClass)
    {
        FBKey = Key;
    }

    public FBProduct(ISpecialOfferProduct specialOfferProduct) : base(specialOfferProduct)
    {
        FBKey = specialOfferProduct.GetMobileStoreKey();
    }
}
