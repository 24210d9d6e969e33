using UnityEngine.SceneManagement;

namespace Framework.UI
{
    /// <summary>
    /// Changes the scene once a transition has closed.
    /// </summary>
    public static class Loader
    {
        public static void LoadLevel(string sceneName)
        {
            SceneManager.LoadScene(sceneName);
        }
    }
}
