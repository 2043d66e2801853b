// Stand-in for the ironSource ads SDK (IronSource.Agent, IronSourceEvents): no advertising id, no rewarded video loaded and every placement capped, unless the start or a test says otherwise.
using System;
using System.Collections.Generic;

public class IronSource
{
    public const string DefaultPlacement = "DefaultRewardedVideo";
    private static readonly IronSource _agent = new IronSource();
    private readonly HashSet<string> _uncapped = new HashSet<string>();
    private bool _videoLoaded;

    public static IronSource Agent
    {
        get { return _agent; }
    }

    // For the start or a test: this rewarded-video placement may show ads.
    public static void UncapPlacementForTests(string placementName)
    {
        _agent._uncapped.Add(placementName);
    }

    // For a test: a new device's SDK, no video loaded and every placement capped.
    public static void ResetForTests()
    {
        _agent._uncapped.Clear();
        _agent._videoLoaded = false;
    }

    // For the start or a test: a rewarded video is loaded; it is used up when shown.
    public static void LoadRewardedVideoForTests()
    {
        _agent._videoLoaded = true;
    }

    public string getAdvertiserId()
    {
        return "";
    }

    // A show without a placement name is the default placement's.
    public bool isRewardedVideoPlacementCapped(string placementName)
    {
        return !_uncapped.Contains(placementName ?? DefaultPlacement);
    }

    public bool isRewardedVideoAvailable()
    {
        return _videoLoaded;
    }

    // A loaded video is watched to its end at once: the reward, then the close; without one, or on a capped placement, the
    // show fails (the video stays loaded).
    public void showRewardedVideo(string placementName)
    {
        if (!_videoLoaded)
        {
            IronSourceEvents.RaiseShowFailed("No rewarded video loaded");
            return;
        }
        if (isRewardedVideoPlacementCapped(placementName))
        {
            IronSourceEvents.RaiseShowFailed("Placement " + (placementName ?? DefaultPlacement) + " is capped");
            return;
        }
        _videoLoaded = false;
        IronSourceEvents.RaiseRewardedAndClosed(placementName);
    }
}

public static class IronSourceEvents
{
    public static event Action<string> onRewardedVideoAdRewardedEvent;
    public static event Action onRewardedVideoAdClosedEvent;
    public static event Action<string> onRewardedVideoAdShowFailedEvent;

    internal static void RaiseShowFailed(string error)
    {
        if (onRewardedVideoAdShowFailedEvent != null)
        {
            onRewardedVideoAdShowFailedEvent(error);
        }
    }

    internal static void RaiseRewardedAndClosed(string placementName)
    {
        if (onRewardedVideoAdRewardedEvent != null)
        {
            onRewardedVideoAdRewardedEvent(placementName);
        }
        if (onRewardedVideoAdClosedEvent != null)
        {
            onRewardedVideoAdClosedEvent();
        }
    }
}
