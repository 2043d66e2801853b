/*
 * Update walks a path, either the zone's waypoints or the bare target, at a speed in units per
 * second while facing each leg. Separately, it turns toward any pending target angle at
 * rotationSpeed degrees per second. That angle comes from walking, from the direction given for
 * arrival, or from SetDirection. Stop, ForceStop and ResetMovement differ in whether they snap the
 * position, snap the turn or drop it.
 */
using System.Collections.Generic;
using CharacterSystem;
using UnityEngine;

// Walks a character to a point (along the waypoints of its zone unless ignored) and turns it to a direction.
// Directions 1..8 are multiples of 45 degrees; 0 or less keeps the current direction.
public class MovementController : MonoBehaviour
{
    public PathfinderManager.WaypointsZone Zone;
    public float defaultSpeed = 2f;
    public float rotationSpeed = 360f;

    private readonly List<Vector3> _path = new List<Vector3>();
    private bool _ignoreWaypoints;
    private float _speed;
    private int _directionAfter;
    private float? _targetAngle;
    private CharacterAnimatorController _animController;

    public bool IsMoving { get; private set; }

    private void Awake()
    {
        _animController = GetComponent<CharacterAnimatorController>();
    }

    public static int GetAngleFromDirection(int direction)
    {
        // Direction 1 gives 0 degrees, 3 gives 90 and 8 gives 315.
        return (direction - 1) * 45;
    }

    public void SetIgnoreWaypoints(bool ignore)
    {
        _ignoreWaypoints = ignore;
    }

    public void MoveToTarget(string namedPoint, float speed, int directionAfter, bool useWaypoints = true)
    {
        var pathfinder = PathfinderManager.Instance != null ? PathfinderManager.Instance.ZonePathfinder(Zone) : null;
        // Without a pathfinder the named point cannot be resolved, so the call only logs an error
        // and the character stays put.
        if (pathfinder == null)
        {
            Debug.LogErrorFormat("[MovementController] no waypoints for zone {0}", Zone);
            return;
        }
        MoveToTarget(pathfinder.GetNamedPoint(namedPoint), speed, directionAfter, useWaypoints);
    }

    public void MoveToTarget(Vector3 target, float speed, int directionAfter, bool useWaypoints = true)
    {
        _path.Clear();
        var pathfinder = PathfinderManager.Instance != null ? PathfinderManager.Instance.ZonePathfinder(Zone) : null;
        if (useWaypoints && !_ignoreWaypoints && pathfinder != null)
        {
            var path = new List<Vector3>();
            // The path found from the current position replaces the old one. If it comes back
            // empty, the next Update stops at once and applies the direction for arrival.
            pathfinder.TryFindPath(transform.position, target, ref path, false);
            _path.AddRange(path);
        }
        else
        {
            _path.Add(target);
        }
        _speed = speed > 0f ? speed : defaultSpeed;
        _directionAfter = directionAfter;
        IsMoving = true;
        if (_animController != null)
        {
            _animController.PlayMoveAnimation(true);
        }
    }

    public void Stop()
    {
        if (IsMoving)
        {
            _path.Clear();
            IsMoving = false;
            if (_animController != null)
            {
                _animController.PlayMoveAnimation(false);
            }
        }
    }

    public void ForceStop()
    {
        // Jumping to the last path point finishes the walk at once; any pending turn is then
        // snapped too.
        if (_path.Count > 0)
        {
            transform.position = _path[_path.Count - 1];
        }
        Stop();
        if (_targetAngle.HasValue)
        {
            SetAngle(_targetAngle.Value);
        }
    }

    public void ResetMovement()
    {
        Stop();
        _targetAngle = null;
    }

    public void SetDirection(int direction)
    {
        if (direction > 0)
        {
            _targetAngle = GetAngleFromDirection(direction);
        }
    }

    public void SetDirectionImmediate(int direction)
    {
        if (direction > 0)
        {
            SetAngle(GetAngleFromDirection(direction));
        }
    }

    private void SetAngle(float angle)
    {
        transform.rotation = Quaternion.Euler(0f, angle, 0f);
        _targetAngle = null;
    }

    private void Update()
    {
        if (IsMoving)
        {
            var step = _speed * Time.deltaTime;
            // One frame's distance budget is spent across waypoints. At speed 2 and 0.5 s the
            // budget is 1, so a waypoint 0.4 away is reached and the remaining 0.6 is walked
            // toward the next one.
            while (_path.Count > 0 && step > 0f)
            {
                var offset = _path[0] - transform.position;
                var distance = offset.magnitude;
                if (distance > 0f)
                {
                    // Flattening keeps the character upright. A purely vertical offset leaves the
                    // heading unchanged, because LookRotation would otherwise get a zero vector.
                    offset.y = 0f;
                    if (offset.sqrMagnitude > 0f)
                    {
                        _targetAngle = Quaternion.LookRotation(offset).eulerAngles.y;
                    }
                }
                if (distance <= step)
                {
                    transform.position = _path[0];
                    _path.RemoveAt(0);
                    step -= distance;
                }
                else
                {
                    transform.position = Vector3.MoveTowards(transform.position, _path[0], step);
                    step = 0f;
                }
            }
            if (_path.Count == 0)
            {
                Stop();
                // A direction of 0 or less leaves any turn toward the last leg's heading in place.
                SetDirection(_directionAfter);
            }
        }

        if (_targetAngle.HasValue)
        {
            var current = transform.eulerAngles.y;
            // The difference is wrapped into -180..180 so the turn goes the short way. A target of
            // 350 from 10 gives Repeat(520, 360) - 180 = -20, a 20 degree turn in the negative
            // direction rather than 340 in the positive.
            var delta = Mathf.Repeat(_targetAngle.Value - current + 180f, 360f) - 180f;
            var turn = rotationSpeed * Time.deltaTime;
            if (Mathf.Abs(delta) <= turn)
            {
                SetAngle(_targetAngle.Value);
            }
            else
            {
                transform.rotation = Quaternion.Euler(0f, current + Mathf.Sign(delta) * turn, 0f);
            }
        }
    }
}
