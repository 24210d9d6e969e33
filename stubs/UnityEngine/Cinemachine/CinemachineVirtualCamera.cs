// Stand-in for the Cinemachine package's CinemachineVirtualCameraBase and CinemachineVirtualCamera: no camera is driven; a
// virtual camera keeps its priority and its LookAt and Follow targets.
using UnityEngine;

namespace Cinemachine
{
    public abstract class CinemachineVirtualCameraBase : MonoBehaviour
    {
        [SerializeField] int m_Priority = 10;

        public int Priority { get { return m_Priority; } set { m_Priority = value; } }
        public abstract Transform LookAt { get; set; }
        public abstract Transform Follow { get; set; }
    }

    public class CinemachineVirtualCamera : CinemachineVirtualCameraBase
    {
        [SerializeField] Transform m_LookAt;
        [SerializeField] Transform m_Follow;

        public override Transform LookAt { get { return m_LookAt; } set { m_LookAt = value; } }
        public override Transform Follow { get { return m_Follow; } set { m_Follow = value; } }
    }
}
