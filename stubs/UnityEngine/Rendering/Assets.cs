// Stand-in for Unity's asset types: textures, sprites, materials and shaders, meshes, text and audio clips. There is no
// renderer: each asset keeps the values the game sets and reads; missing art is a blank placeholder of the size asked for.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        [SerializeField] int m_Width = 2, m_Height = 2;
        public virtual int width { get { return m_Width; } set { m_Width = value; } }
        public virtual int height { get { return m_Height; } set { m_Height = value; } }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer) { return new RenderTexture(width, height, depthBuffer); }
        public static void ReleaseTemporary(RenderTexture temp) { Destroy(temp); }
    }

    public sealed class Sprite : Object
    {
        [SerializeField] Texture2D m_Texture;
        public Texture2D texture { get { return m_Texture; } }

        /// <summary>A blank sprite over a blank texture of that size (the placeholder for missing art).</summary>
        public static Sprite Create(string name, int width = 2, int height = 2)
        {
            return new Sprite { name = name, m_Texture = new Texture2D(width, height) { name = name } };
        }
    }

    public class Shader : Object { }

    public class Material : Object
    {
        [SerializeField] Shader m_Shader;
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public Material(Shader shader) { m_Shader = shader; }
        public Material(Material source) : this(source.m_Shader) { foreach (var p in source.properties) properties[p.Key] = p.Value; }

        public Shader shader { get { return m_Shader; } set { m_Shader = value; } }

        public void SetColor(string name, Color value) { properties[name] = value; }
        public void SetVector(string name, Vector4 value) { properties[name] = value; }
        public void SetFloat(string name, float value) { properties[name] = value; }
        public void SetTexture(string name, Texture value) { properties[name] = value; }
        public void SetTextureOffset(string name, Vector2 value) { properties[name + "_ST.offset"] = value; }
    }

    public sealed class Mesh : Object
    {
        public Bounds bounds { get; set; }
    }

    public class TextAsset : Object
    {
        [SerializeField] string m_Text;
        public TextAsset(string text) { m_Text = text; }
        public string text { get { return m_Text; } }
    }

    public sealed class AudioClip : Object
    {
        [SerializeField] float m_Length;

        /// <summary>A silent clip of that length (the placeholder for missing sound).</summary>
        public static AudioClip Create(string name, float length) { return new AudioClip { name = name, m_Length = length }; }

        public float length { get { return m_Length; } }
    }
}
