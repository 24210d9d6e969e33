using UnityEngine;
using UnityEngine.UI;

namespace Framework.Utils
{
    /// <summary>
    /// A text kept over a point of the world: the pivot's position plus an offset, as the main camera
    /// sees it.
    /// </summary>
    public class TrackerLabel : MonoBehaviour
    {
        [SerializeField] private Text label;

        private Transform pivot;
        private Vector3 offset;

        public void Track(Transform pivot, Vector3 offset, string text)
        {
            this.pivot = pivot;
            this.offset = offset;
            label.text = text;
            LateUpdate();
        }

        private void LateUpdate()
        {
            if (pivot != null && Camera.main != null)
                transform.position = Camera.main.WorldToScreenPoint(pivot.position + offset);
        }
    }
}
