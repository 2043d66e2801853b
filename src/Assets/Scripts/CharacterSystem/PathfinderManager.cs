using System.Collections.Generic;
using UnityEngine;

// Root of the navigation points prefab (Navigations/Waypoints): gives the waypoint graph of each zone.
public class PathfinderManager : MonoSingleton<PathfinderManager>
{
    public enum WaypointsZone
    {
        Default,
        Tumbleweed
    }

    private readonly Dictionary<WaypointsZone, WaypointPathfinder> _zones = new Dictionary<WaypointsZone, WaypointPathfinder>();

    protected override void Init()
    {
        base.Init();
        foreach (var pathfinder in GetComponentsInChildren<WaypointPathfinder>(true))
        {
            _zones[pathfinder.zone] = pathfinder;
        }
    }

    public WaypointPathfinder ZonePathfinder(WaypointsZone zone)
    {
        WaypointPathfinder pathfinder;
        return _zones.TryGetValue(zone, out pathfinder) ? pathfinder : null;
    }
}
