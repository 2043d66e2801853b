/*
 * Base class linking the game's products to Unity Purchasing. InitializePaymentSystem registers
 * every IAPMobileProduct under its Key with its iOS and Google Play ids and starts store setup.
 * OnInitialized keeps the store controller, attaches store data to the products and notifies
 * IapController. The store hands each purchase to ProcessPurchase, which extracts the payload
 * through the subclass, queues it and returns Pending. The queue is validated one item at a time
 * through GameServer. Success confirms the purchase with the store and grants it, Error re-queues
 * it, and Failed refuses it. Subclasses supply the payload, platform name, payment method id and
 * transaction id mapping.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;

public abstract class MobileStorePaymentSystem : IPaymentSystem, IStoreListener
{
    /// <summary>
    /// Static, so once any instance has initialized, IsInitialized is true for every instance and a
    /// later InitializePaymentSystem returns early.
    /// </summary>
    private static IStoreController _mStoreController;
    private static IExtensionProvider _mStoreExtensionProvider;

    private bool _isProductsInitialized;
    private IapController _iapController;
    /// <summary>
    /// Ensures only one server validation is in flight at a time.
    /// </summary>
    private bool _isValidatingNow;

    private Queue<IAPPendingItem> _pendingItems = new Queue<IAPPendingItem>();

    /// <summary>
    /// Only the most recent BuyProduct callback is kept, and every later store result, including
    /// restored or queued purchases, reports to it.
    /// </summary>
    private UnityAction<IAPProduct, TXN_RESULT> _buyCallback;

    public abstract int GetPaymentMethodId();
    protected abstract string GetPayload(string receiptString);
    protected abstract string GetPlatformName();
    protected abstract string GetInternalTxnId(string externalTxnId);

    protected MobileStorePaymentSystem()
    {
    }

    public void InitializePaymentSystem(IapController iapController)
    {
        _iapController = iapController;

        // _iapController is stored before this early return, so a repeat call still points
        // callbacks at the given controller.
        if (IsInitialized())
        {
            return;
        }

        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        foreach (var iapProduct in _iapController.ProductsStorage.GetProducts())
        {
            IAPMobileProduct tempProduct = iapProduct as IAPMobileProduct;

            if (tempProduct != null)
            {
                if (ResourceManager.GetGeneralSettings().DebugIAP)
                {
                    Debug.Log("__product add to init list: gp: " + tempProduct.GPKey + " ios: " + tempProduct.IOSKey);
                }

                // The game Key is the store product id, and every later lookup through
                // product.definition.id depends on this.
                builder.AddProduct(tempProduct.Key, tempProduct.ProductType, new IDs
                {
                    {tempProduct.IOSKey, AppleAppStore.Name},
                    {tempProduct.GPKey, GooglePlay.Name}
                });
            }
        }

        // Setup is asynchronous and finishes in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
        if (ResourceManager.GetGeneralSettings().DebugIAP)
        {
            Debug.Log("init products started");
        }
    }

    public bool IsInitialized()
    {
        return _mStoreController != null && _mStoreExtensionProvider != null;
    }

    public bool IsRestorePurchasesRequired()
    {
        return false;
    }

    public void RestorePurchases()
    {
        // If we haven't set up the Unity Purchasing reference
        if (!IsInitialized())
        {
            // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
            if (ResourceManager.GetGeneralSettings().DebugIAP)
            {
                Debug.Log("RestorePurchases FAIL. Not initialized.");
            }
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            // The wait window stays open until the restore callback runs, whatever the result is.
            UIBaseWindow window = UIMainController.Instance.GetWindow("WaitBackground");
            window.BringToTheForeground();
            window.OpenWindow();

            if (ResourceManager.GetGeneralSettings().DebugIAP)
            {
                Debug.Log("RestorePurchases started ...");
            }
            // Fetch the Apple store-specific subsystem.
            var apple = _mStoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) =>
            {
                window.CloseWindow();

                if (ResourceManager.GetGeneralSettings().DebugIAP)
                {
                    Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
                }
            });
        }
        else
        {
            if (ResourceManager.GetGeneralSettings().DebugIAP)
            {
                Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
            }
        }
    }

    public IAPProduct CreateProductByStoreData(SimpleJSON.JSONNode jsonClass)
    {
        return new IAPMobileProduct(jsonClass);
    }

    public IAPProduct CreateProductBySpecialOffer(ISpecialOfferProduct specialOfferProduct)
    {
        return new IAPMobileProduct(specialOfferProduct);
    }

    public virtual void BuyProduct(IAPProduct iapProduct, UnityAction<IAPProduct, TXN_RESULT> callback = null)
    {
        string productId = iapProduct.Key;

        // The callback is stored before the checks, and the not-initialized, unavailable and
        // exception paths only log without calling it.
        _buyCallback = callback;

        try
        {
            if (IsInitialized())
            {
                Product product = _mStoreController.products.WithID(productId);

                if (product != null && product.availableToPurchase)
                {
                    UIBaseWindow waitWindow = UIMainController.Instance.GetWindow("WaitBackground");
                    waitWindow.BringToTheForeground();
                    waitWindow.OpenWindow();
                    if (ResourceManager.GetGeneralSettings().DebugIAP)
                    {
                        Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    }
                    // The wait window stays open until ProcessPurchase validation or
                    // OnPurchaseFailed closes it.
                    _mStoreController.InitiatePurchase(product);
                }
                else
                {
                    if (ResourceManager.GetGeneralSettings().DebugIAP)
                    {
                        Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                    }
                }
            }
            else
            {
                if (ResourceManager.GetGeneralSettings().DebugIAP)
                {
                    Debug.Log("BuyProductID FAIL. Not initialized.");
                }
            }
        }
        catch (Exception e)
        {
            if (ResourceManager.GetGeneralSettings().DebugIAP)
            {
                Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e);
            }
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        if (ResourceManager.GetGeneralSettings().DebugIAP)
        {
            Debug.Log("OnInitialized: PASS");
        }

        _mStoreController = controller;
        _mStoreExtensionProvider = extensions;
        // Store data is attached before the controller is notified, so offer updates triggered
        // there already see store prices.
        RefreshProducts();
        _iapController.OnPaymentSystemInitialized();
    }

    public void RefreshProducts()
    {
        foreach (var product in _mStoreController.products.all)
        {
            // Products not available to purchase keep MobileProductData null, so they keep
            // reporting the base USD price and currency.
            if (product.availableToPurchase)
            {
                string iapKey = product.definition.id;

                if (ResourceManager.GetGeneralSettings().DebugIAP)
                {
                    Debug.Log(string.Format("product: {0} available to purchase", iapKey));
                }

                // Store products whose id is not in storage, or is not a mobile product, are
                // skipped.
                IAPMobileProduct iapProduct = _iapController.ProductsStorage.GetItemByProductKey(iapKey) as IAPMobileProduct;

                if (iapProduct != null)
                {
                    iapProduct.MobileProductData = product;
                }
            }
        }
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        if (ResourceManager.GetGeneralSettings().DebugIAP)
        {
            Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
        }
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // Closes the wait window that BuyProduct or validation opened.
        UIMainController.Instance.GetWindow("WaitBackground").CloseWindow();

        if (ResourceManager.GetGeneralSettings().DebugIAP)
        {
            Debug.Log(string.Format("OnPurchaseFailed: Product: '{0}', FailureReason: {1}", product.definition.storeSpecificId, failureReason));
        }

        // On iPhone, an Unknown failure leads to a connectivity check, and its result decides
        // which lost-connection popup opens.
        if (Application.platform == RuntimePlatform.IPhonePlayer && failureReason == PurchaseFailureReason.Unknown)
        {
            NetworkUtilities.CheckInternetConnection((res) =>
            {
                if (res)
                {
                    UIMainController.Instance.GetWindow<UILostConnectionPopup>("LostConnection").OpenPopupWaitForIAPInitialized();
                }
                else
                {
                    UIMainController.Instance.GetWindow<UILostConnectionPopup>("LostConnection").OpenPopupCheckConnectionFB();
                }
            }, 5);
        }

        var iapProduct = _iapController.ProductsStorage.GetItemByProductKey(product.definition.id);
        TXN_RESULT result = TXN_RESULT.Refused;
        // The stored buy callback is told Refused, with a null product if the id is not in
        // storage.
        _buyCallback.SafeCall(iapProduct, result);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        if (ResourceManager.GetGeneralSettings().DebugIAP)
        {
            Debug.Log("ProcessPurchase: " + args.purchasedProduct.definition.id);
        }

        // The receipt is turned into a payload by the subclass, and a null payload is treated as
        // invalid.
        string payload = GetPayload(args.purchasedProduct.receipt);
        if (payload == null)
        {
            if (ResourceManager.GetGeneralSettings().DebugIAP)
            {
                Debug.LogErrorFormat("Purchase invalid. The client tries to deceive or something does wrong");
            }

            // Complete lets the store finish the transaction, so it is not offered again and
            // nothing is granted.
            return PurchaseProcessingResult.Complete;
        }

        // Deposit data is built now, so it records the level and price at the time the purchase
        // arrived.
        JSONObject depositData = GetDepositData(args.purchasedProduct, payload);

        _pendingItems.Enqueue(new IAPPendingItem()
        {
            Product = args.purchasedProduct,
            Payload = payload,
            DepositData = depositData
        });

        // Starts validation right away only if no other validation is running, otherwise the item
        // waits in the queue.
        ValidateNext();

        // The Pending callback is sent only when the store supplied a transaction id.
        if (!string.IsNullOrEmpty(args.purchasedProduct.transactionID))
        {
            var iapProduct = _iapController.ProductsStorage.GetItemByProductKey(args.purchasedProduct.definition.id);
            _buyCallback.SafeCall(iapProduct, TXN_RESULT.Pending);
        }

        // Pending keeps the transaction open in the store until ConfirmPurchase calls
        // ConfirmPendingPurchase.
        return PurchaseProcessingResult.Pending;
    }

    public void ValidateNext()
    {
        if (_isValidatingNow)
        {
            return;
        }

        if (_pendingItems.Count > 0)
        {
            IAPPendingItem pendingItem = _pendingItems.Dequeue();
            ValidatePendingItem(pendingItem);
        }
    }

    private void ValidatePendingItem(IAPPendingItem item)
    {
        // Set before the server call, and cleared inside the callback.
        _isValidatingNow = true;

        if (ResourceManager.GetGeneralSettings().DebugIAP)
        {
            Debug.Log("ValidatePendingItem: " + item.Product.definition.id);
        }

        GameServer.Instance.ValidatePurchase(item.DepositData, (res) =>
        {
            // Cleared before the switch, so ValidateNext in the success branch can start the next
            // item.
            _isValidatingNow = false;

            UIBaseWindow window = UIMainController.Instance.GetWindow("WaitBackground");
            window.CloseWindow();

            if (ResourceManager.GetGeneralSettings().DebugIAP)
            {
                Debug.Log("[GameServer.ValidatePurchase] callback res: " + res);
            }

            switch (res)
            {
                case ValidationResult.Success:
                case ValidationResult.SuccessTest:
                    // Rewards are granted and the store transaction closed before the next queued
                    // item is started.
                    ConfirmPurchase(item.Product, res == ValidationResult.SuccessTest);
                    ValidateNext();
                    UIMainController.Instance.GetWindow<UILostConnectionPopup>("LostConnection").OpenPopupIAPSuccessful(x => { });
                    break;

                case ValidationResult.Error:
                    // Re-queued at the back without calling ValidateNext, so the retry waits until
                    // the next ValidateNext call, for example from a later ProcessPurchase.
                    _pendingItems.Enqueue(item); 

                    UIMainController.Instance.GetWindow<UILostConnectionPopup>("LostConnection").OpenPopupIAPValidationError(x => { });
                    break;

                case ValidationResult.Failed:
                    // The item leaves the queue without ConfirmPendingPurchase and without
                    // rewards, and only the callback hears Refused.
                    RefusePurchase(item.Product);
                    break;
            }
        });
    }

    private JSONObject GetDepositData(Product product, string payload)
    {
        var iapProduct = _iapController.ProductsStorage.GetItemByProductKey(product.definition.id);

        // Builds the server deposit request from the current level, the platform name, the escaped
        // receipt, the total coins value (0 for an unknown product) and the store's currency and
        // localized price.
        var param = new JSONObject(JSONObject.Type.OBJECT);
        param.AddField("level", MonoSingleton<GameController>.Instance.GetMatch3Level());
        param.AddField("platform", GetPlatformName());
        param.AddFieldEscaped("receipt", payload);
        param.AddField("gold", iapProduct == null ? 0 : iapProduct.GetTotalCoinsValue());
        param.AddField("iso", product.metadata.isoCurrencyCode);
        // The store's decimal localized price is converted to float for the request.
        param.AddField("amount", Convert.ToSingle(product.metadata.localizedPrice));
        return param;
    }

    private void ConfirmPurchase(Product product, bool isTestPurchase = false)
    {
        if (ResourceManager.GetGeneralSettings().DebugIAP)
        {
            Debug.Log("ConfirmPurchase product: " + product.definition.id);
        }

        var iapProduct = _iapController.ProductsStorage.GetItemByProductKey(product.definition.id);
        MetaData metaData = new MetaData() { localizedPrice = product.metadata.localizedPrice.ToString(), currencyCode = product.metadata.isoCurrencyCode };

        // Rewards and analytics run through the controller before the store is told the purchase
        // is done.
        _iapController.OnProductPurchased(iapProduct, metaData, isTestPurchase);
        _mStoreController.ConfirmPendingPurchase(product);

        // Only a test purchase in the Production environment skips Authorized. A real purchase, or
        // a test purchase in any other environment, gets the callback.
        if (!isTestPurchase || ResourceManager.GetGeneralSettings().Environment != GeneralSettings.EEnvironment.Production)
        {
            _buyCallback.SafeCall(iapProduct, TXN_RESULT.Authorized);
        }
    }

    private void RefusePurchase(Product product)
    {
        if (ResourceManager.GetGeneralSettings().DebugIAP)
        {
            Debug.Log("RefusePurchase product: " + product.definition.id);
        }

        // Refusal sends only the callback, and the transaction is not confirmed with the store.
        var iapProduct = _iapController.ProductsStorage.GetItemByProductKey(product.definition.id);

        _buyCallback.SafeCall(iapProduct, TXN_RESULT.Refused);
    }
}
