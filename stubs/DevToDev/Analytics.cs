// Stand-in for the devtodev analytics SDK (DevToDev.Analytics): records and prints each event with its parameters; nothing is sent.
using System.Collections.Generic;
using UnityEngine;

namespace DevToDev
{
    public enum AccrualType
    {
        Earned,
        Purchased
    }

    public enum SocialNetwork
    {
        Facebook
    }

    public static class Analytics
    {
        private static string _userId;

        public static readonly List<KeyValuePair<string, Dictionary<string, object>>> Events = new List<KeyValuePair<string, Dictionary<string, object>>>();

        public static bool IsLogActive { get; private set; }

        public static string UserId
        {
            get { return _userId; }
            set
            {
                _userId = value;
                Debug.Log("[DevToDev] UserId " + value);
            }
        }

        /// <summary>
        /// This only stores the flag, and the logging below runs whatever its value, whereas the
        /// SDK's SetActiveLog switches the SDK's own logging on or off.
        /// </summary>
        public static void SetActiveLog(bool isActive)
        {
            IsLogActive = isActive;
        }

        public static void CustomEvent(string eventName, Dictionary<string, object> parameters)
        {
            Events.Add(new KeyValuePair<string, Dictionary<string, object>>(eventName, new Dictionary<string, object>(parameters)));
            Debug.Log("[DevToDev] " + eventName + " " + string.Join(", ", parameters));
        }

        /// <summary>
        /// This is recorded as a custom event named after the method, whereas the SDK reports these
        /// calls as its own event types, not as custom events.
        /// </summary>
        public static void CurrentLevel(int level)
        {
            Record("CurrentLevel", "level", level);
        }

        public static void LevelUp(int level)
        {
            Record("LevelUp", "level", level);
        }

        public static void CurrencyAccrual(int amount, string currencyName, AccrualType accrualType)
        {
            Record("CurrencyAccrual", "amount", amount, "currencyName", currencyName, "accrualType", accrualType);
        }

        public static void SocialNetworkConnect(SocialNetwork socialNetwork)
        {
            Record("SocialNetworkConnect", "socialNetwork", socialNetwork);
        }

        public static void SocialNetworkPost(SocialNetwork socialNetwork, string reason)
        {
            Record("SocialNetworkPost", "socialNetwork", socialNetwork, "reason", reason);
        }

        public static void RealPayment(string transactionId, float inAppPrice, string inAppName, string inAppCurrencyISOCode)
        {
            Record("RealPayment", "transactionId", transactionId, "inAppPrice", inAppPrice, "inAppName", inAppName, "inAppCurrencyISOCode", inAppCurrencyISOCode);
        }

        private static void Record(string name, params object[] namesAndValues)
        {
            var parameters = new Dictionary<string, object>();
            for (var i = 0; i < namesAndValues.Length; i += 2)
            {
                parameters[(string)namesAndValues[i]] = namesAndValues[i + 1];
            }
            CustomEvent(name, parameters);
        }
    }
}
