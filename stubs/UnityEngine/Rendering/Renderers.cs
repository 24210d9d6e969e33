// Stand-in for Unity's UnityEngine.Renderer, MeshFilter, RenderSettings, ParticleSystem, Cloth and Gizmos: nothing is drawn or
// simulated; each keeps the values the game sets and reads.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] Material m_Material;
        [NonSerialized] bool instanced;

        public Material sharedMaterial
        {
            get { return m_Material; }
            set
            {
                m_Material = value;
                instanced = false;
            }
        }

        /// <summary>This renderer's own copy of its shared material, made on first use (then also its shared material).</summary>
        public Material material
        {
            get
            {
                if (!instanced)
                {
                    m_Material = m_Material != null
                        ? new Material(m_Material) { name = m_Material.name + " (Instance)" }
                        : new Material((Shader)null);
                    instanced = true;
                }
                return m_Material;
            }
        }
    }

    public sealed class MeshFilter : Component
    {
        [SerializeField] Mesh m_Mesh;
        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }
    }

    public sealed class RenderSettings : Object
    {
        public static Material skybox { get; set; }
    }

    public sealed class ParticleSystem : Component
    {
        [SerializeField] Color m_StartColor = Color.white;
        public Color startColor { get { return m_StartColor; } set { m_StartColor = value; } }
    }

    public sealed class Cloth : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
    }

    public sealed class Gizmos
    {
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}
