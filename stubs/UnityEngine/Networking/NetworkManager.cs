// Stand-in for Unity's UNet NetworkManager: the one manager of the scene, found as singleton.
namespace UnityEngine.Networking
{
    public class NetworkManager : MonoBehaviour
    {
        static NetworkManager _singleton;

        public static NetworkManager singleton
        {
            get { return _singleton ? _singleton : (_singleton = FindObjectOfType<NetworkManager>()); }
        }
    }
}
