/*
 * Records the player's in-app purchases, one IAPHistoryItem per product key, and the special
 * offers seen, saved under the keys in the attributes. Totals, last and largest price, and days
 * without purchase are computed from the items on each call. OnDeserialize replaces null lists and
 * drops null entries; OnSerialize drops views without an offer id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameDevWare.Serialization;

[Serializable]
[TypeSerializer(typeof(IAPHistorySerializer))]
public class IAPHistory
{
    private const int SECONDS_IN_DAY = 24 * 60 * 60;

    [ExtendedDataMember("start")]
    public int StartUnixTime = DateTimeUtils.GetCurrentTime(true);

    [ExtendedDataMember("items")]
    public List<IAPHistoryItem> HistoryItems = new List<IAPHistoryItem>();

    [ExtendedDataMember("viewed")]
    public List<IAPHistoryViewedOffer> ViewedOffers = new List<IAPHistoryViewedOffer>();

    public IEnumerable<IAPHistoryItem> Items
    {
        get { return HistoryItems; }
    }

    public float LastDepositValue
    {
        // The price stored on the most recently bought product; 0 with no purchases.
        get { return HistoryItems.Count == 0 ? 0 : HistoryItems.OrderBy(x => x.LastPurchaseUnixTime).Last().Price; }
    }

    public float MaxDepositValue
    {
        get { return HistoryItems.Count == 0 ? 0 : HistoryItems.Max(x => x.Price); }
    }

    public void AddNewPurchase(string productKey, float price, int offerVersion)
    {
        var item = HistoryItems.FirstOrDefault(x => x.ProductKey == productKey);
        if (item == null)
        {
            item = new IAPHistoryItem { ProductKey = productKey };
            HistoryItems.Add(item);
        }
        item.PurchaseCount++;
        // A repeat purchase overwrites price and offer version, so each item keeps only its latest
        // values.
        item.Price = price;
        item.OfferVersion = offerVersion;
        item.LastPurchaseUnixTime = DateTimeUtils.GetCurrentTime(true);
    }

    public bool IsProductPurchased(IAPProduct product)
    {
        // Both key and offer version must match, so a product bought under an older offer version
        // reads as not purchased.
        return product != null && HistoryItems.Any(x => x.ProductKey == product.HistoryKey && x.OfferVersion == product.OfferVersion);
    }

    public int GetTotalDepositsCount()
    {
        return HistoryItems.Sum(x => x.PurchaseCount);
    }

    public bool IsDepositor()
    {
        return GetTotalDepositsCount() > 0;
    }

    public int GetTotalMoneySpentCeil()
    {
        // Each item's latest price times its count, summed and rounded up. E.g. 2 × 0.99 gives
        // 1.98, returned as 2.
        return (int)Math.Ceiling(HistoryItems.Sum(x => x.Price * x.PurchaseCount));
    }

    public int GetDaysWithoutPurchase()
    {
        int since = HistoryItems.Count == 0 ? StartUnixTime : HistoryItems.Max(x => x.LastPurchaseUnixTime);
        // Integer division counts whole days: 47 hours since the last purchase gives 1.
        return (DateTimeUtils.GetCurrentTime(true) - since) / SECONDS_IN_DAY;
    }

    public void AddOfferView(SpecialOffer offer)
    {
        ViewedOffers.Add(new IAPHistoryViewedOffer
        {
            OfferId = offer.Id,
            Level = MonoSingleton<GameController>.Instance.GetMatch3Level(),
            ViewUnixTime = DateTimeUtils.GetCurrentTime(true)
        });
    }

    public void ClearViewedOffers()
    {
        ViewedOffers.Clear();
    }

    // Views recorded on earlier match-3 levels are dropped when a level starts.
    public void ClearBeforeLevels()
    {
        int level = MonoSingleton<GameController>.Instance.GetMatch3Level();
        // Views recorded at the current level or later stay.
        ViewedOffers.RemoveAll(x => x.Level < level);
    }

    public void OnSerialize()
    {
        ViewedOffers.RemoveAll(x => x == null || string.IsNullOrEmpty(x.OfferId));
    }

    public void OnDeserialize()
    {
        if (HistoryItems == null)
            HistoryItems = new List<IAPHistoryItem>();
        if (ViewedOffers == null)
            ViewedOffers = new List<IAPHistoryViewedOffer>();
        HistoryItems.RemoveAll(x => x == null);
        OnSerialize();
    }
}
