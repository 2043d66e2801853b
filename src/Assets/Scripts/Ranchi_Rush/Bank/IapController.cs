/*
 * Singleton that runs the in-game purchase flow. Init creates the payment system and the product
 * storage and loads the config products. InitializePaymentSystem then adds special offers and
 * starts store setup, which reports back through OnPaymentSystemInitialized. BuyProductID hands
 * purchases to the payment system. After validation, the payment system calls OnProductPurchased.
 * That method grants rewards, records history, refreshes offers and the UI, sends analytics, and
 * finally raises OnPurchaseProcessFinish. CurrentSource and CurrentSourceItem tag each purchase's
 * analytics with where it was started.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.Events;
using Assets.Scripts.Core;
using RanchoBlastAnalytics;
using BackOfficeSDK;

public class IapController : MonoSingleton<IapController>
{
    /// <summary>
    /// One instance is reused for every purchase notification sent to open windows.
    /// </summary>
    private UIEventsArgs _cachedUIEventAtgs = new UIEventsArgs()
    { eventType = UIEventType.ProductPurchased };

    /// <summary>
    /// Raised at the end of OnProductPurchased, and still raised when the product is null.
    /// </summary>
    public event Action<IAPProduct> OnPurchaseProcessFinish;

    public IAPProductsStorage ProductsStorage { get; private set; }
    public IPaymentSystem PaymentSystem { get; private set; }
    public bool IsProductsInitialized { get; private set; }
    public IAPSource CurrentSource { get; private set; }
    public string CurrentSourceItem { get; private set; }

    /// <summary>
    /// Static flag set once the store has finished initializing.
    /// </summary>
    public static bool IsInit;

    protected override void Init()
    {
        base.Init();
        PaymentSystem = new GoogleSStorePaymentSystem();
        ProductsStorage = new IAPProductsStorage();

        // Config products are loaded here, while special offers are added later by
        // InitializePaymentSystem.
        ReadProductsData();
    }

    public void InitializePaymentSystem()
    {
        CurrentSourceItem = "none";
        // Offers must be in storage before store setup, because the payment system builds its
        // store product list from ProductsStorage.
        ReadSpecialOffers();
        PaymentSystem.InitializePaymentSystem(this);
    }

    private void ReadProductsData()
    {
        TextAsset productsTextAsset = ResourceManager.GetProductData();
        var productsJSON = new SimpleJSON.JSONNode();
        productsJSON = SimpleJSON.JSONNode.Parse(productsTextAsset.text);

        // Set before the loop runs, so it is already true even if reading the entries fails
        // partway through.
        IsProductsInitialized = true;

        int tmpProductsCount = productsJSON["ProductsData"].Count;
        for (int i = 0; i < tmpProductsCount; i++)
        {
            SimpleJSON.JSONClass tmpProductItemJSON;
            tmpProductItemJSON = productsJSON["ProductsData"][i].AsObject;

            // The payment system chooses the product subclass, so for mobile stores each entry
            // becomes an IAPMobileProduct.
            var iapProduct = PaymentSystem.CreateProductByStoreData(tmpProductItemJSON);
            ProductsStorage.AddProduct(iapProduct);
        }
    }

    private void ReadSpecialOffers()
    {
        var specialOffers = MonoSingleton<GameController>.Instance.SpecialOffers.GetSpecialOffersProducts();

        foreach (var specialOffer in specialOffers)
        {
            var iapProduct = PaymentSystem.CreateProductBySpecialOffer(specialOffer);
            ProductsStorage.AddProduct(iapProduct);
        }
    }

    public bool IsInitialized()
    {
        return PaymentSystem.IsInitialized();
    }

    public void BuyProductID(IAPProduct iapProduct, UnityAction<IAPProduct, TXN_RESULT> callback = null)
    {
        PaymentSystem.BuyProduct(iapProduct, callback);
        // Bank-purchase analytics are sent as soon as the purchase starts, before the asynchronous
        // store result is known.
        MonoSingleton<RanchoBlastAnalyticsController>.Instance.HandleBankPurchase(iapProduct);
    }

    public void RestorePurchases()
	{
		PaymentSystem.RestorePurchases();
	}

	public void OnPaymentSystemInitialized()
	{
		IsInit = true;

		if (MonoSingleton<GameController>.Instance.SpecialOffers != null)
		{
			MonoSingleton<GameController>.Instance.SpecialOffers.UpdateSpecialOfferNotificationOnDefaultLocation();
		}

		GameServer.Instance.EnableAutoChecker(20);
	}

    public List<IAPProduct> GetAvaliableProducts()
    {
        return ProductsStorage.GetBankProducts();
    }

    /// <summary>
    /// iapProduct may be null when the store product id is not in storage, in which case only
    /// OnPurchaseProcessFinish is raised.
    /// </summary>
    public void OnProductPurchased(IAPProduct iapProduct, MetaData metaData, bool testPurchase = false)
    {
        if (iapProduct != null)
        {
            // Read before AddNewPurchase below, so a first-ever purchase sees 0 here and is
            // reported as new_depositor true.
            int totalDepositsCount = MonoSingleton<StorageController>.Instance.IAPHistory.GetTotalDepositsCount();

            var stat = new Dictionary<string, object>();

            // Test purchases skip the source, booster and pre-purchase balance fields.
            if (!testPurchase)
            {
                stat.Add("source_type_id", RanchoBlastAnalyticsController.GetSourceTypeId());
                stat.Add("source_id", CurrentSource.ToString() );
                stat.Add("item_id", CurrentSourceItem);

                RanchoBlastAnalyticsController.AddBoosterParams(stat, "pre_boost");

                // Balances are taken before ReceiveAllRewards, so they show the amounts before the
                // purchase.
                stat.Add("pre_curr1", MonoSingleton<GameController>.Instance.GetCurrency(SoftCurrencyType.Coins));
                stat.Add("pre_curr2", MonoSingleton<GameController>.Instance.GetCurrency(SoftCurrencyType.Stars));

                stat.Add("new_depositor", totalDepositsCount == 0);
            }

            CoinsReward coinsReward = iapProduct.RewardsList.GetCoinsReward();

            if (coinsReward != null)
            {
                // The coins reward is tagged as coming from the bank before rewards are received.
                coinsReward.Source = CurrencySource.Bank;
            }
            else
            {
                Debug.LogError("iapProduct coins reward is null!");
            }

            iapProduct.RewardsList.ReceiveAllRewards(true);

            MonoSingleton<StorageController>.Instance.IAPHistory.AddNewPurchase(iapProduct.HistoryKey, iapProduct.PriceUSD, iapProduct.OfferVersion);
            MonoSingleton<GameController>.Instance.SpecialOffers.UpdateSpecialOfferNotificationOnDefaultLocation();

            UIMainController.Instance.NotifyActiveWindows(_cachedUIEventAtgs);

            if (Achievements.HasInstance && coinsReward != null)
            {
                Achievements.Instance.TrackBuyCurrencyPack(SoftCurrencyType.Coins, coinsReward.GetCoinsValue());
            }

            stat.Add("purchase_name", iapProduct.Key);
            // "n2" gives two decimals with group separators for the current culture, for example
            // 4.99 becomes "4.99" and 1000 becomes "1,000.00".
            stat.Add("price", iapProduct.PriceUSD.ToString("n2"));
            stat.Add("level_id", MonoSingleton<GameController>.Instance.GetMatch3Level());
            stat.Add("level_type", RanchoBlastAnalyticsController.GetLevelTypeParam() );

            // -1 marks a player who is not logged in to Facebook.
            stat.Add("friends", FacebookActions.IsFacebookLoggedIn() ? FacebookActions.FriendsCounts : -1);


            if (RanchoBlastAnalyticsController.HasInstance)
            { 
				RanchoBlastAnalyticsController.Instance.TrackIap(stat);
			}

            // QA devices are left out of the external trackers, but BackOffice.Purchase below is
            // called for every purchase.
            if (AppsFlyerAnalyticsController.HasInstance && !RanchoBlastAnalyticsController.IsQaDevice)
            {
                AppsFlyerAnalyticsController.Instance.TrackPurchaseEvent(iapProduct.Key, iapProduct.PriceUSD, "USD", totalDepositsCount);
            }

            if (!RanchoBlastAnalyticsController.IsQaDevice)
            {
                Facebook.Unity.FB.LogPurchase(iapProduct.PriceUSD);
            }
            BackOffice.Purchase(iapProduct.PriceUSD, "USD", iapProduct.Key);

            // Only mobile products carry a store transaction id, so the payment-event logging
            // below runs only for them.
            IAPMobileProduct mobileProduct = iapProduct as IAPMobileProduct;

            if (mobileProduct != null)
            {
                if (!RanchoBlastAnalyticsController.IsQaDevice)
                {
                    DevToDev.Analytics.RealPayment(mobileProduct.MobileProductData.transactionID,
                                           iapProduct.PriceUSD,
                                           iapProduct.Key,
                                          "USD");
                }
                var par = new Dictionary<string, object>();
                par.Add("transaction_id", mobileProduct.MobileProductData.transactionID);
                par.Add("local price", iapProduct.PriceUSD);
                par.Add("product_id", iapProduct.Key);
                par.Add("iso_curr_code", "USD");
                DevToDevAnalyticsController.LogEvent("NATIVE REAL PAYMENT", par);
            }
            

            // Warns when the validator flagged a test purchase on a device that is not on the QA
            // list.
            if (testPurchase && !RanchoBlastAnalyticsController.IsQaDevice )
            {
                Debug.LogWarning("AHTUNG!!! This is test purchase, but your device not added to test diveces list");
            }
            Debug.Log("IS TEST PURCHASE: " + testPurchase);
        }

        if (OnPurchaseProcessFinish != null)
        {
            OnPurchaseProcessFinish(iapProduct);
        }
    }

    public void ShowThankForPurchaseWindow()
    {
        // After returning focus to the app, the bank popup is closed, but only if it is currently
        // open.
        WebGLUtils.AppFocus();
        UIBaseWindow bankWindow = UIMainController.Instance.GetWindow("BankPopup");

        if (bankWindow.CurrentState == UIBaseWindow.EState.Opened)
        {
            bankWindow.CloseWindow();
        }
    }

    public void TrackCurrentSource(IAPSource source, string item)
    {
        CurrentSource = source;
        CurrentSourceItem = item;
    }

    public void ResetCurrentSource()
    {
        // "none" matches the value InitializePaymentSystem sets at startup.
        CurrentSource = IAPSource.None;
        CurrentSourceItem = "none";
    }
}

/// <summary>
/// Plain set of fields describing a store product's keys, type, rewards and price.
/// </summary>
public class StoreProductData
{
    public string ProductKey;
    public string GpKey;
    public string IosKey;
    public UnityEngine.Purchasing.ProductType ProductType;
    public RewardsList RewardsList;
    public float Price;
}
