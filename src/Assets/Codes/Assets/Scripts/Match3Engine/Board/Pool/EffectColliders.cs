/*
 * Moves four optional edge transforms to the midpoints of a bounds' sides at z 0: left and right
 * at the vertical center, top and bottom at the horizontal center; unassigned ones are skipped.
 */
using UnityEngine;

namespace Match3Engine
{
    public class EffectColliders : MonoBehaviour
    {
        public Transform left;
        public Transform right;
        public Transform top;
        public Transform bottom;

        public void Setup(Bounds bounds)
        {
            Place(left, new Vector3(bounds.min.x, bounds.center.y, 0f));
            Place(right, new Vector3(bounds.max.x, bounds.center.y, 0f));
            Place(top, new Vector3(bounds.center.x, bounds.max.y, 0f));
            Place(bottom, new Vector3(bounds.center.x, bounds.min.y, 0f));
        }

        private static void Place(Transform t, Vector3 position)
        {
            if (t != null)
            {
                t.position = position;
            }
        }
    }
}
