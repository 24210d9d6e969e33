using UnityEngine;

namespace Framework.UI
{
    /// <summary>
    /// A panel without animation: showing and hiding activate and deactivate it.
    /// </summary>
    public class Panel : MonoBehaviour
    {
        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
