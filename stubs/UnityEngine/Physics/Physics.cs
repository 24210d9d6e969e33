// Stand-in for Unity's UnityEngine.Physics, RaycastHit, QueryTriggerInteraction and LayerMask: rays against the world-space
// bounds of the active, enabled colliders (nearest first; a ray that starts inside a collider does not hit it, as in Unity),
// and OnTriggerEnter when the bounds of two colliders, one of them a trigger, start to overlap. Layers: Unity's built-in ones
// and the game's own "3D UI" (8) and "AR" (9).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Answers raycasts and sends trigger entries using the axis-aligned bounds of every active,
    /// enabled collider. Cast skips colliders outside the mask, and skips triggers when told to
    /// ignore them, then sorts the hits by distance. SendTriggers compares this frame's overlapping
    /// trigger pairs with last frame's set, so it must run once per frame.
    /// </summary>
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

    public struct RaycastHit
    {
        internal Collider m_Collider;
        internal Vector3 m_Point, m_Normal;
        internal float m_Distance;

        public Collider collider { get { return m_Collider; } }
        /// <summary>
        /// Unity returns the transform of the attached Rigidbody when there is one; here it is the
        /// collider's own transform.
        /// </summary>
        public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
        public Vector3 point { get { return m_Point; } }
        public Vector3 normal { get { return m_Normal; } }
        public float distance { get { return m_Distance; } }
    }

    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "3D UI", "AR" };

        [SerializeField] int m_Mask;

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }

        public static int NameToLayer(string layerName) { return layerName == null ? -1 : Array.IndexOf(names, layerName); }

    }

    public class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        static HashSet<(Collider, Collider)> overlapping = new HashSet<(Collider, Collider)>();

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            RaycastHit[] hits = Cast(ray.origin, ray.direction, maxDistance, layerMask, queryTriggerInteraction);
            hitInfo = hits.FirstOrDefault();
            return hits.Length > 0;
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(origin, direction.normalized, maxDistance, layerMask, queryTriggerInteraction);
        }

        static List<Collider> ActiveColliders()
        {
            return Engine.SceneObjects().Where(go => go.activeInHierarchy).SelectMany(go => go.components)
                .OfType<Collider>().Where(c => c.enabled && !c.destroyed).ToList();
        }

        static RaycastHit[] Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction triggers)
        {
            var hits = new List<RaycastHit>();
            foreach (Collider c in ActiveColliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0 || c.isTrigger && triggers == QueryTriggerInteraction.Ignore) continue;
                // Each collider is tested as its bounds box, so a ray can hit a sphere or mesh
                // collider at a point where Unity would miss it.
                if (Intersect(c.bounds, origin, direction, out float distance, out Vector3 normal) && distance <= maxDistance)
                    hits.Add(new RaycastHit { m_Collider = c, m_Distance = distance, m_Point = origin + direction * distance, m_Normal = normal });
            }
            return hits.OrderBy(h => h.m_Distance).ToArray();
        }

        /// <summary>The slab test: where the ray enters the box, and the normal of the face it enters by.</summary>
        static bool Intersect(Bounds box, Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
        {
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            int axis = -1;
            distance = 0f;
            normal = Vector3.zero;
            Vector3 min = box.min, max = box.max;
            for (int i = 0; i < 3; i++)
            {
                float o = Axis(origin, i), d = Axis(direction, i);
                if (Math.Abs(d) < 1e-8f)
                {
                    if (o < Axis(min, i) || o > Axis(max, i)) return false;
                    continue;
                }
                float t1 = (Axis(min, i) - o) / d, t2 = (Axis(max, i) - o) / d;
                if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                if (t1 > near) { near = t1; axis = i; }
                far = Math.Min(far, t2);
                if (near > far) return false;
            }
            if (axis < 0 || near < 0f) return false;
            distance = near;
            float side = Axis(direction, axis) > 0 ? -1f : 1f;
            normal = new Vector3(axis == 0 ? side : 0f, axis == 1 ? side : 0f, axis == 2 ? side : 0f);
            return true;
        }

        static float Axis(Vector3 v, int i) { return i == 0 ? v.x : i == 1 ? v.y : v.z; }

        /// <summary>Each frame: OnTriggerEnter(other) to every MonoBehaviour on both objects of each pair of colliders on different
        /// objects, one a trigger, whose bounds overlap now and did not last frame.</summary>
        internal static void SendTriggers()
        {
            List<Collider> colliders = ActiveColliders();
            Bounds[] bounds = colliders.Select(c => c.bounds).ToArray();
            var now = new HashSet<(Collider, Collider)>();
            var entered = new List<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    // No Rigidbody is needed here, whereas Unity sends trigger messages only when
                    // one of the two objects has one.
                    if (!a.isTrigger && !b.isTrigger || a.gameObject == b.gameObject || !Overlap(bounds[i], bounds[j])) continue;
                    var pair = a.GetHashCode() < b.GetHashCode() ? (a, b) : (b, a);
                    now.Add(pair);
                    if (!overlapping.Contains(pair)) entered.Add(pair);
                }
            overlapping = now;
            foreach (var (a, b) in entered)
            {
                SendEnter(a, b);
                SendEnter(b, a);
            }
        }

        static bool Overlap(Bounds a, Bounds b)
        {
            Vector3 aMin = a.min, aMax = a.max, bMin = b.min, bMax = b.max;
            return aMin.x <= bMax.x && bMin.x <= aMax.x && aMin.y <= bMax.y && bMin.y <= aMax.y && aMin.z <= bMax.z && bMin.z <= aMax.z;
        }

        /// <summary>Unity sends trigger messages to disabled MonoBehaviours too.</summary>
        static void SendEnter(Collider to, Collider other)
        {
            if (to.destroyed || other.destroyed) return;
            foreach (MonoBehaviour m in to.gameObject.components.OfType<MonoBehaviour>().ToList())
                if (!m.destroyed) Messages.Send(m, "OnTriggerEnter", other);
        }
    }
}
