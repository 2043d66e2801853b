/*
 * Drives a repeating tumbleweed cycle on a single TumbleweedController. Start fetches the
 * tumbleweed zone pathfinder and starts a coroutine that waits a random delay. It then picks a
 * random control point pair and direction, asks the pathfinder for a path, and places, shows and
 * moves the tumbleweed. When the movement ends, the tumbleweed is hidden and the coroutine starts
 * again.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace com.galdano
{
    /// <summary>
    /// Controlling the tumbleweed generations.
    /// Sets WayPoint path and a random number for generation on it.
    /// Starting the movement of the tumbleweed after a randomly generated number of seconds.
    /// </summary>
    public class TumbleweedManager : MonoBehaviour
    {
        [System.Serializable]
        public class TumbleweedControlPoints
        {
            /// <summary>
            /// Names of waypoints looked up in the shared pathfinder. Either one can serve as the
            /// start.
            /// </summary>
            [SerializeField] private string _startNodeName;
            [SerializeField] private string _endNodeName;
            public void GetStartAndEndPosition(out Vector3 start, out Vector3 end)
            {
                // Random.Range with integer bounds excludes the upper bound. Each direction
                // therefore has an equal chance.
                bool swap = UnityEngine.Random.Range(0, 2) == 0;
                if (swap)
                {
                    // Reads the static pathfinder, so this only works after some manager's Start
                    // has assigned it.
                    start = _waypointPathfinder.GetNamedPoint(_startNodeName); ;
                    end = _waypointPathfinder.GetNamedPoint(_endNodeName); ;

                }
                else
                {
                    end = _waypointPathfinder.GetNamedPoint(_startNodeName); ;
                    start = _waypointPathfinder.GetNamedPoint(_endNodeName); ;
                }
            }
        }

        [SerializeField] private float _minSecDelay;
        [SerializeField] private float _maxSecDelay;
        [SerializeField] private float _moveSpeed;
        [SerializeField] private float _rotationSpeed;
        [SerializeField] private TumbleweedController _tumbleweed;
        [SerializeField] private List<TumbleweedControlPoints> _waypointPath;

        /// <summary>
        /// The delay used for the latest wait. It is drawn anew for every cycle.
        /// </summary>
        private float currentDelay;
        /// <summary>
        /// Static, so it is shared by every manager and readable from the nested control point
        /// class.
        /// </summary>
        private static WaypointPathfinder _waypointPathfinder;
        private void OnEnable()
        {
            // Subscribing in OnEnable and removing in OnDisable keeps a disabled manager from
            // restarting the cycle.
            _tumbleweed.OnMovementComplete += Tumbleweed_OnMovementComplete;
        }

        private void OnDisable()
        {
            _tumbleweed.OnMovementComplete -= Tumbleweed_OnMovementComplete;
        }

        private void Tumbleweed_OnMovementComplete()
        {
            // Hiding the tumbleweed first keeps it out of view during the next random wait.
            _tumbleweed.gameObject.SetActive(false);
            StartCoroutine(TumbleweedGenerator());
        }

        private void Start()
        {
            // Without a PathfinderManager no path can be found, so the cycle never starts.
            if (PathfinderManager.Instance == null) return;
            _waypointPathfinder = PathfinderManager.Instance.ZonePathfinder(PathfinderManager.WaypointsZone.Tumbleweed);
            Debug.Log(_waypointPathfinder.name);
            StartCoroutine(TumbleweedGenerator());
        }

        private IEnumerator TumbleweedGenerator()
        {
            // The delay is drawn uniformly between _minSecDelay and _maxSecDelay seconds.
            currentDelay = UnityEngine.Random.Range(_minSecDelay, _maxSecDelay);
            yield return new WaitForSeconds(currentDelay);
            GenerateTumbleweed();
        }

        private void GenerateTumbleweed()
        {
            int index = UnityEngine.Random.Range(0, _waypointPath.Count);
            Vector3 start, end;
            _waypointPath[index].GetStartAndEndPosition(out start, out end);
            List<Vector3> targets = new List<Vector3>();
            // If targets ends with fewer than two points, Move raises completion at once, and the
            // cycle goes on with a new delay.
            _waypointPathfinder.TryFindPath(start, end, ref targets, true);
            // The tumbleweed is placed at the start before it is shown, so it does not appear at
            // its old spot.
            _tumbleweed.transform.position = start;
            _tumbleweed.gameObject.SetActive(true);
            _tumbleweed.Move(targets, _moveSpeed, _rotationSpeed);
        }
    }
}
