// Stand-in for Unity Analytics (UnityEngine.Analytics.Analytics): records and prints each custom event with its parameters; nothing is sent.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    /// <summary>
    /// CustomEvent returns nothing here, where Unity Analytics returns an AnalyticsResult.
    /// </summary>
    public static class Analytics
    {
        public static readonly List<KeyValuePair<string, Dictionary<string, object>>> Events = new List<KeyValuePair<string, Dictionary<string, object>>>();

        public static void CustomEvent(string customEventName)
        {
            CustomEvent(customEventName, null);
        }

        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            var parameters = eventData == null ? new Dictionary<string, object>() : new Dictionary<string, object>(eventData);
            Events.Add(new KeyValuePair<string, Dictionary<string, object>>(customEventName, parameters));
            Debug.Log("[UnityAnalytics] " + customEventName + " " + string.Join(", ", parameters));
        }
    }
}
