// Stand-in for the engine's physics: box colliders, triggers and Physics.Raycast against the colliders' boxes.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal bool Active { get { return alive && enabled && m_GameObject.activeInHierarchy && !m_GameObject.IsAsset; } }

        internal void Box(out Vector3 min, out Vector3 max)
        {
            // The box's centre and scale are taken from the transform, but its rotation is
            // ignored, so every collider here is an axis-aligned box. Unity's BoxCollider turns
            // with its transform.
            Vector3 c = transform.TransformPoint(center), s = transform.lossyScale;
            Vector3 h = new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) * 0.5f;
            min = c - h;
            max = c + h;
        }

        internal bool Overlaps(Collider other)
        {
            Box(out Vector3 a0, out Vector3 a1);
            other.Box(out Vector3 b0, out Vector3 b1);
            return a0.x < b1.x && b0.x < a1.x && a0.y < b1.y && b0.y < a1.y && a0.z < b1.z && b0.z < a1.z;
        }
    }

    public class BoxCollider : Collider { }

    /// <summary>
    /// This struct is empty here, while Unity's Ray holds an origin and a direction.
    /// </summary>
    public struct Ray
    {
    }

    public struct RaycastHit
    {
        internal Collider m_Collider;

        public Collider collider { get { return m_Collider; } }
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity)
        {
            hitInfo = new RaycastHit();
            Vector3 d = direction.normalized;
            float best = float.PositiveInfinity;
            foreach (Collider c in EngineHost.colliders)
            {
                if (!c.Active) continue;
                c.Box(out Vector3 min, out Vector3 max);
                if (origin.x >= min.x && origin.x <= max.x && origin.y >= min.y && origin.y <= max.y && origin.z >= min.z && origin.z <= max.z) continue;
                float near = 0f, far = float.PositiveInfinity;
                if (!Slab(origin.x, d.x, min.x, max.x, ref near, ref far) || !Slab(origin.y, d.y, min.y, max.y, ref near, ref far)
                    || !Slab(origin.z, d.z, min.z, max.z, ref near, ref far)) continue;
                if (near <= maxDistance && near < best)
                {
                    best = near;
                    hitInfo = new RaycastHit { m_Collider = c };
                }
            }
            return hitInfo.m_Collider != null;
        }

        static bool Slab(float o, float d, float min, float max, ref float near, ref float far)
        {
            if (Math.Abs(d) < 1e-8f) return o >= min && o <= max;
            float t0 = (min - o) / d, t1 = (max - o) / d;
            if (t0 > t1) { float t = t0; t0 = t1; t1 = t; }
            near = Math.Max(near, t0);
            far = Math.Min(far, t1);
            return near <= far;
        }
    }
}
