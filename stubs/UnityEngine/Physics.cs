// Stand-in for Unity's colliders, layers and ray casts: colliders hold their shape; Physics.Raycast tests box colliders; no simulation.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        private static readonly List<string> Names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

        [SerializeField]
        private int m_Mask;

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
            {
                return -1;
            }
            // A name that is not yet known is added as a new layer and its index returned; Unity
            // returns -1 for any layer name that is not defined.
            if (!Names.Contains(layerName) && Names.Count < 32)
            {
                Names.Add(layerName);
            }
            return Names.IndexOf(layerName);
        }
    }

    public class Collider : Component
    {
        [SerializeField]
        private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        internal virtual bool Raycast(Ray ray, out float distance)
        {
            // Only BoxCollider overrides this, so other collider shapes are never hit in this
            // stub; Unity tests every collider shape.
            distance = 0f;
            return false;
        }
    }

    public sealed class BoxCollider : Collider
    {
        [SerializeField]
        private Vector3 m_Center;

        [SerializeField]
        private Vector3 m_Size = Vector3.one;

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; }
        }

        public Vector3 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        internal override bool Raycast(Ray ray, out float distance)
        {
            var origin = transform.InverseTransformPoint(ray.origin) - m_Center;
            var direction = transform.InverseTransformPoint(ray.origin + ray.direction) - m_Center - origin;
            var near = float.NegativeInfinity;
            var far = float.PositiveInfinity;
            distance = 0f;
            for (var axis = 0; axis < 3; axis++)
            {
                var half = m_Size[axis] * 0.5f;
                if (Mathf.Abs(direction[axis]) < 1e-8f)
                {
                    if (Mathf.Abs(origin[axis]) > half)
                    {
                        return false;
                    }
                    continue;
                }
                var t1 = (-half - origin[axis]) / direction[axis];
                var t2 = (half - origin[axis]) / direction[axis];
                near = Mathf.Max(near, Mathf.Min(t1, t2));
                far = Mathf.Min(far, Mathf.Max(t1, t2));
            }
            if (far < Mathf.Max(near, 0f))
            {
                return false;
            }
            distance = Mathf.Max(near, 0f);
            return true;
        }
    }

    public class Collider2D : Behaviour
    {
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            var best = float.PositiveInfinity;
            foreach (var collider in Object.FindObjectsOfType<Collider>().Where(c => c.enabled && c.gameObject.layer != 2))
            {
                float distance;
                if (collider.Raycast(ray, out distance) && distance < best)
                {
                    best = distance;
                    hitInfo = new RaycastHit { collider = collider };
                }
            }
            return hitInfo.collider != null;
        }
    }
}
