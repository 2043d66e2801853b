/*
 * Answers position and route queries over this object's direct children as named points joined
 * both ways by links. On the first query, Build makes a name map and an adjacency list, and never
 * rebuilds them, so children or links added later are not seen. TryFindPath snaps both ends to
 * their nearest points, then runs a shortest-distance search. The search measures straight-line
 * lengths between linked points. The route is written into the caller's list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// A waypoint graph: the children are the named points, links join them; paths are the shortest along the links.
public class WaypointPathfinder : MonoBehaviour
{
    [Serializable]
    public class Link
    {
        public string from;
        public string to;
    }

    public PathfinderManager.WaypointsZone zone;
    public List<Link> links = new List<Link>();

    private Dictionary<string, Transform> _points;
    private Dictionary<Transform, List<Transform>> _graph;

    /// <summary>
    /// On duplicate child names, the later child takes the name; a link naming an unknown point is
    /// skipped without a message.
    /// </summary>
    private void Build()
    {
        if (_points != null)
        {
            return;
        }
        _points = new Dictionary<string, Transform>();
        _graph = new Dictionary<Transform, List<Transform>>();
        foreach (Transform child in transform)
        {
            _points[child.name] = child;
            _graph[child] = new List<Transform>();
        }
        foreach (var link in links)
        {
            Transform a, b;
            if (_points.TryGetValue(link.from, out a) && _points.TryGetValue(link.to, out b))
            {
                _graph[a].Add(b);
                _graph[b].Add(a);
            }
        }
    }

    public Vector3 GetNamedPoint(string pointName)
    {
        Build();
        Transform point;
        if (pointName != null && _points.TryGetValue(pointName, out point))
        {
            return point.position;
        }
        // An unknown or null name logs an error and returns this object's own position rather than
        // throwing.
        Debug.LogErrorFormat("[WaypointPathfinder] no point {0} in {1}", pointName, name);
        return transform.position;
    }

    public bool TryFindPath(Vector3 start, Vector3 end, ref List<Vector3> path, bool addEnds)
    {
        Build();
        // The caller's list is cleared and refilled; with addEnds the exact start comes first.
        path.Clear();
        if (addEnds)
        {
            path.Add(start);
        }
        var from = Nearest(start);
        var to = Nearest(end);
        // With no child points both ends are null, so the path holds only the end, preceded by the
        // start with addEnds.
        bool found = from != null && to != null;
        if (found)
        {
            var previous = new Dictionary<Transform, Transform>();
            var distance = new Dictionary<Transform, float> { { from, 0f } };
            var open = new List<Transform> { from };
            while (open.Count > 0)
            {
                // Each step takes the open point with the smallest known distance and stops on
                // reaching the target.
                open.Sort((x, y) => distance[x].CompareTo(distance[y]));
                var current = open[0];
                open.RemoveAt(0);
                if (current == to)
                {
                    break;
                }
                foreach (var next in _graph[current])
                {
                    float d = distance[current] + Vector3.Distance(current.position, next.position);
                    float known;
                    if (!distance.TryGetValue(next, out known) || d < known)
                    {
                        distance[next] = d;
                        previous[next] = current;
                        if (!open.Contains(next))
                        {
                            open.Add(next);
                        }
                    }
                }
            }
            // The route is found only if the target got a distance; when both ends snap to one
            // point, the route is that point alone.
            found = distance.ContainsKey(to);
            if (found)
            {
                var nodes = new List<Vector3>();
                // Follows previous links back from the target, then reverses them into
                // start-to-end order.
                for (var node = to; node != from; node = previous[node])
                {
                    nodes.Add(node.position);
                }
                nodes.Add(from.position);
                nodes.Reverse();
                foreach (var node in nodes)
                {
                    AddPoint(path, node);
                }
            }
        }
        // The end is appended even when no route exists. For example, start on point A, a link to
        // B, end at B, and addEnds true give [start, B]: A equals start and is skipped, and so is
        // end, which equals B.
        AddPoint(path, end);
        return found;
    }

    private static void AddPoint(List<Vector3> path, Vector3 point)
    {
        // Skips a point equal to the last one, so a snapped point lying on an end is not doubled.
        if (path.Count == 0 || path[path.Count - 1] != point)
        {
            path.Add(point);
        }
    }

    private Transform Nearest(Vector3 position)
    {
        Transform nearest = null;
        float best = float.MaxValue;
        foreach (var point in _points.Values)
        {
            float d = Vector3.Distance(point.position, position);
            // On a tie the point met first in the map is kept.
            if (d < best)
            {
                best = d;
                nearest = point;
            }
        }
        return nearest;
    }
}
