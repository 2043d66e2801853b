using System.Collections.Generic;
using System.Globalization;

namespace RanchoBlastAnalytics
{
    public class AppsFlyerAnalyticsController : MonoSingleton<AppsFlyerAnalyticsController>
    {
        public void TrackGameUserId(string id)
        {
            AppsFlyer.setCustomerUserID(id);
        }

        public void TrackPurchaseEvent(string productId, float price, string currency, int previousDepositsCount)
        {
            AppsFlyer.trackRichEvent("af_purchase", new Dictionary<string, string>
            {
                { "af_content_id", productId },
                { "af_revenue", price.ToString(CultureInfo.InvariantCulture) },
                { "af_currency", currency },
                { "previous_deposits", previousDepositsCount.ToString() }
            });
        }
    }
}
