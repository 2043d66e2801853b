// Stand-in for the ironSource ads SDK (IronSource.Agent): no advertising id, and every rewarded-video placement is capped unless a test uncaps it.
using System.Collections.Generic;

public class IronSource
{
    private static readonly IronSource _agent = new IronSource();
    private readonly HashSet<string> _uncapped = new HashSet<string>();

    public static IronSource Agent
    {
        get { return _agent; }
    }

    // For a test only: this rewarded-video placement may show ads.
    public static void UncapPlacementForTests(string placementName)
    {
        _agent._uncapped.Add(placementName);
    }

    public string getAdvertiserId()
    {
        return "";
    }

    public bool isRewardedVideoPlacementCapped(string placementName)
    {
        return !_uncapped.Contains(placementName);
    }
}
