/*
 * Static helpers that read platform, OS and screen facts from Unity and .NET. They build a support
 * report from those facts and open mail or links through Application.OpenURL. The invite and
 * server-log calls only write to the Unity log.
 */
using System;
using UnityEngine;

// Device facts for the game server and support mail; the store/ads hooks of a phone are absent here, so they answer empty.
public static class AppUtils
{
    public static string GetDeviceId()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }

    public static string GetDeviceModel()
    {
        return SystemInfo.deviceModel;
    }

    public static string GetCurrentPlatform()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                return "android";
            case RuntimePlatform.IPhonePlayer:
                return "ios";
            case RuntimePlatform.WebGLPlayer:
                return "webgl";
            default:
                // Any other platform gives its enum name in lower case, so WindowsPlayer becomes
                // "windowsplayer".
                return Application.platform.ToString().ToLower();
        }
    }

    public static string GetMobileOSVersion()
    {
        // This is the .NET runtime's OS version string, read the same way on every platform.
        return Environment.OSVersion.VersionString;
    }

    public static string GetAdvertisingId()
    {
        return string.Empty;
    }

    public static string GetInstallReferrer()
    {
        return string.Empty;
    }

    public static string GetScreenResolutionString()
    {
        return Screen.width + "x" + Screen.height;
    }

    public static string GetReportIssueText(int coins, int match3Level)
    {
        // One fact per line; the caller supplies coins and level, and the rest is read here.
        return string.Format("Device: {0}\nOS: {1}\nPlatform: {2}\nVersion: {3}\nId: {4}\nCoins: {5}\nLevel: {6}\n",
            GetDeviceModel(), GetMobileOSVersion(), GetCurrentPlatform(), Application.version, GetDeviceId(), coins, match3Level);
    }

    public static void SendEmail(string recipient, string subject, string body)
    {
        // Subject and body are percent-escaped so spaces and newlines survive in the mailto link;
        // the recipient goes in as given.
        OpenLinkInNewTab("mailto:" + recipient + "?subject=" + Uri.EscapeDataString(subject) + "&body=" + Uri.EscapeDataString(body));
    }

    public static void OpenLinkInNewTab(string url)
    {
        Application.OpenURL(url);
    }

    public static void ShowInviteButton()
    {
        Debug.Log("[AppUtils] Show invite button");
    }

    public static void LogToUnityServer(string message)
    {
        Debug.LogWarning("[AppUtils] " + message);
    }
}
