// Stand-in for Unity's UnityEngine.Collider, BoxCollider, SphereCollider, MeshCollider and CharacterController: no shapes, only
// world-space bounds (rotation ignored) that Physics.Raycast and the OnTriggerEnter check use. A plain Collider (and a
// MeshCollider or CharacterController) is a unit box around the transform's position scaled by its lossyScale, unless the host
// set its bounds.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] bool m_IsTrigger;
        [NonSerialized] Bounds? fixedBounds;

        /// <summary>The trigger check runs every frame once a collider exists.</summary>
        static Collider() { Engine.FrameStarted += Physics.SendTriggers; }

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }

        /// <summary>The world-space bounds. Setting them (host-facing; Unity's are read-only) fixes them in world space.</summary>
        public Bounds bounds
        {
            get { return fixedBounds ?? WorldBounds(); }
            set { fixedBounds = value; }
        }

        internal virtual Bounds WorldBounds() { return Box(Vector3.zero, Vector3.one); }

        /// <summary>A local box (centre, size) moved by the transform's position and scaled by its lossyScale.</summary>
        internal Bounds Box(Vector3 center, Vector3 size)
        {
            Vector3 scale = transform.lossyScale;
            Vector3 s = Vector3.Scale(size, scale);
            return new Bounds(transform.position + Vector3.Scale(center, scale), new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
        }
    }

    public class BoxCollider : Collider
    {
        [SerializeField] Vector3 m_Center;
        [SerializeField] Vector3 m_Size = Vector3.one;

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public Vector3 size { get { return m_Size; } set { m_Size = value; } }

        internal override Bounds WorldBounds() { return Box(m_Center, m_Size); }
    }

    public class SphereCollider : Collider
    {
        [SerializeField] Vector3 m_Center;
        [SerializeField] float m_Radius = 0.5f;

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public float radius { get { return m_Radius; } set { m_Radius = value; } }

        /// <summary>The box around the sphere, its radius scaled by the largest axis of lossyScale (as Unity does).</summary>
        internal override Bounds WorldBounds()
        {
            Vector3 scale = transform.lossyScale;
            float r = m_Radius * Math.Max(Math.Abs(scale.x), Math.Max(Math.Abs(scale.y), Math.Abs(scale.z)));
            return new Bounds(transform.position + Vector3.Scale(m_Center, scale), Vector3.one * (2f * r));
        }
    }

    public class MeshCollider : Collider { }

    public class CharacterController : Collider { }
}
