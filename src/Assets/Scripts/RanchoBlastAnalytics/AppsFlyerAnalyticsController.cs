/*
 * Forwards the game's events to the AppsFlyer SDK, whose rich events take only string values.
 * Custom event values are therefore converted to strings, and numbers are formatted with the
 * invariant culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace RanchoBlastAnalytics
{
    // The AppsFlyer SDK as one of the game's analytics services (beside RanchoBlastAnalyticsController), and its purchase events.
    public class AppsFlyerAnalyticsController : MonoSingleton<AppsFlyerAnalyticsController>, IAnalyticsController
    {
        void IAnalyticsController.Init()
        {
            AppsFlyer.setIsDebug(ResourceManager.GetGeneralSettings().AppsFlyerLogsEnabled);
        }

        public void TrackCustomEvent(string eventName, Dictionary<string, object> parameters)
        {
            // With the invariant culture, 1.5f becomes "1.5" in every locale; a null value becomes
            // an empty string.
            AppsFlyer.trackRichEvent(eventName, parameters.ToDictionary(p => p.Key, p => Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
        }

        public void TrackGameUserId(string id)
        {
            AppsFlyer.setCustomerUserID(id);
        }

        /// <summary>
        /// The revenue is formatted the same way, so 4.99 is sent as "4.99", never "4,99".
        /// previous_deposits is the count the caller passes.
        /// </summary>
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
