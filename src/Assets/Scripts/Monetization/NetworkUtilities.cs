using System;
using System.Net.NetworkInformation;

public static class NetworkUtilities
{
    // Answers at once whether any network interface besides loopback is up; the timeout is kept for the callers.
    public static void CheckInternetConnection(Action<bool> callback, int timeout = 5)
    {
        if (callback != null)
        {
            callback(NetworkInterface.GetIsNetworkAvailable());
        }
    }
}
