// Stand-in for Unity's UnityEngine.Camera: nothing is rendered; the camera keeps its settings and converts points with one
// simple mapping, that of an orthographic camera of Unity's default size 5 (its view is 10 world units high and 10 * aspect
// wide at every depth, centred on the camera's forward axis):
//   camera space  p = Inverse(rotation) * (world - position)            (the camera's scale is ignored, as in Unity)
//   viewport      (0.5 + p.x / (10 * aspect), 0.5 + p.y / 10, p.z)      (z: the depth in front of the camera)
//   screen        viewport x and y times the pixel size: the target texture's if there is one, else Screen.width/height
// ScreenPointToRay starts on the camera's plane (depth 0) at the point that maps to the screen point and runs along the
// camera's forward axis, so every point on the ray maps back to that screen point.
using System;
using System.Linq;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        const float ViewHeight = 10f;

        [SerializeField] RenderTexture m_TargetTexture;
        [SerializeField] float m_NearClipPlane = 0.3f;
        [SerializeField] float m_FarClipPlane = 1000f;
        [NonSerialized] float m_Aspect = -1f;

        /// <summary>The first enabled camera in the scene whose object is tagged "MainCamera", or null.</summary>
        public static Camera main
        {
            get
            {
                return Engine.SceneObjects().Where(go => go.tag == "MainCamera" && go.activeInHierarchy)
                    .SelectMany(go => go.components).OfType<Camera>().FirstOrDefault(c => c.enabled && !c.destroyed);
            }
        }

        /// <summary>The camera rendering now: there is no rendering, so the main camera.</summary>
        public static Camera current { get { return main; } }

        public RenderTexture targetTexture { get { return m_TargetTexture; } set { m_TargetTexture = value; } }
        public float nearClipPlane { get { return m_NearClipPlane; } set { m_NearClipPlane = value; } }
        public float farClipPlane { get { return m_FarClipPlane; } set { m_FarClipPlane = value; } }

        /// <summary>Width over height: the pixel size's until set.</summary>
        public float aspect
        {
            get { return m_Aspect > 0f ? m_Aspect : PixelWidth / PixelHeight; }
            set { m_Aspect = value; }
        }

        float PixelWidth { get { return m_TargetTexture != null ? m_TargetTexture.width : Screen.width; } }
        float PixelHeight { get { return m_TargetTexture != null ? m_TargetTexture.height : Screen.height; } }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return ViewportToScreenPoint(new Vector3(0.5f + p.x / (ViewHeight * aspect), 0.5f + p.y / ViewHeight, p.z));
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            return new Vector3(position.x * PixelWidth, position.y * PixelHeight, position.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            var p = new Vector3((position.x - 0.5f) * ViewHeight * aspect, (position.y - 0.5f) * ViewHeight, position.z);
            return transform.position + transform.rotation * p;
        }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            Vector3 origin = ViewportToWorldPoint(new Vector3(pos.x / PixelWidth, pos.y / PixelHeight, 0f));
            return new Ray(origin, transform.rotation * Vector3.forward);
        }
    }
}
