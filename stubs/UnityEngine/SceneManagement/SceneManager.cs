// Stand-in for Unity's UnityEngine.SceneManagement: a scene is a builder the host registered by name (Engine.RegisterScene).
// A load happens at the end of the frame, as in Unity; Single first destroys every object not kept by DontDestroyOnLoad.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public class SceneManager
    {
        internal static string activeSceneName = "";

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }

        public static void LoadScene(string sceneName, LoadSceneMode mode) { Engine.RequestLoad(sceneName, mode); }
    }
}
