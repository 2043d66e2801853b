// Stand-in for the AppsFlyer SDK (AppsFlyer): keeps the debug switch and the customer user id, and records and prints each rich event; nothing is sent.
using System.Collections.Generic;
using UnityEngine;

public static class AppsFlyer
{
    public static readonly List<KeyValuePair<string, Dictionary<string, string>>> Events = new List<KeyValuePair<string, Dictionary<string, string>>>();

    public static bool IsDebug { get; private set; }

    public static string CustomerUserId { get; private set; }

    public static void setIsDebug(bool shouldEnable)
    {
        IsDebug = shouldEnable;
    }

    public static void setCustomerUserID(string id)
    {
        CustomerUserId = id;
        Debug.Log("[AppsFlyer] setCustomerUserID " + id);
    }

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        Events.Add(new KeyValuePair<string, Dictionary<string, string>>(eventName, new Dictionary<string, string>(eventValues)));
        Debug.Log("[AppsFlyer] " + eventName + " " + string.Join(", ", eventValues));
    }
}
