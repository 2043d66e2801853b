// Stand-in for the BackOffice SDK (BackOfficeSDK.BackOffice): records and prints each purchase it is told of; nothing is sent.
using System.Collections.Generic;
using UnityEngine;

namespace BackOfficeSDK
{
    public static class BackOffice
    {
        public static readonly List<KeyValuePair<string, Dictionary<string, object>>> Events = new List<KeyValuePair<string, Dictionary<string, object>>>();

        public static bool LogEnable { get; set; }

        public static void Purchase(float price, string currency, string productId)
        {
            var parameters = new Dictionary<string, object> { { "price", price }, { "currency", currency }, { "productId", productId } };
            Events.Add(new KeyValuePair<string, Dictionary<string, object>>("Purchase", parameters));
            Debug.Log("[BackOffice] Purchase " + string.Join(", ", parameters));
        }
    }
}
