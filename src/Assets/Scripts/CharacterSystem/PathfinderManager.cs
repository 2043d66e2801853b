using UnityEngine;

// Root of the navigation points prefab (Navigations/Waypoints): gives the waypoint graph of each zone.
public class PathfinderManager : MonoSingleton<PathfinderManager>
{
    public enum WaypointsZone
    {
        Default,
        Tumbleweed
    }

    public WaypointPathfinder ZonePathfinder(WaypointsZone zone)
    {
        foreach (var pathfinder in GetComponentsInChildren<WaypointPathfinder>(true))
        {
            if (pathfinder.zone == zone)
            {
                return pathfinder;
            }
        }
        return null;
    }
}
