/// <summary>
/// Two kinds of in-app product: bank products and offer products.
/// </summary>
public enum IAPProductType
{
    BankProduct,
    OfferProduct
}
