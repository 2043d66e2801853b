/*
 * Creates a new business item for a BusinessType value. The items come back with default fields
 * and no prefab, because none of their Init methods is called here, so the caller has to
 * initialize them.
 */
namespace Business
{
    public class BusinessFabrica
    {
        /// <summary>
        /// One member for each item class created below.
        /// </summary>
        public enum BusinessType
        {
            TimedAction,
            TimedCurrency,
            DailyAction,
            DailyCurrency,
            AdsTimedAction,
        }

        /// <summary>
        /// A value outside the five members falls through the switch and returns null.
        /// </summary>
        public BusinessItem GetBusinessItem(BusinessType type)
        {
            switch (type)
            {
                case BusinessType.DailyAction:
                    return GetNewDailyActionItem();
                case BusinessType.DailyCurrency:
                    return GetNewDailyCurrencyItem();
                case BusinessType.TimedAction:
                    return GetNewTimedActionItem();
                case BusinessType.TimedCurrency:
                    return GetNewTimedCurrecyItem();
                case BusinessType.AdsTimedAction:
                    return GetNewAdsTimedActionBusiness();
            }

            return null;
        }

        TimedActionBusiness GetNewTimedActionItem()
        {
            return new TimedActionBusiness();
        }

        TimedCurrencyBusiness GetNewTimedCurrecyItem()
        {
            return new TimedCurrencyBusiness();
        }

        DailyActionBusiness GetNewDailyActionItem()
        {
			return new DailyActionBusiness();
        }

        DailyCurrencyBusiness GetNewDailyCurrencyItem()
        {
			return new DailyCurrencyBusiness();
        }

        AdsTimedActionBusiness GetNewAdsTimedActionBusiness()
        {
            return new AdsTimedActionBusiness();
        }
    }
}
