/*
 * A payment service set up with the IapController. It buys and restores purchases and builds
 * IAPProduct objects from store JSON or special offers.
 */
using UnityEngine.Events;

public interface IPaymentSystem
{
    void InitializePaymentSystem(IapController iapController);

    bool IsInitialized();

    void BuyProduct(IAPProduct iapProduct, UnityAction<IAPProduct, TXN_RESULT> callback = null);

    void RestorePurchases();

    IAPProduct CreateProductByStoreData(SimpleJSON.JSONNode jsonClass);

    IAPProduct CreateProductBySpecialOffer(ISpecialOfferProduct specialOfferProduct);
}
