using UnityEngine;

namespace Framework.Utils
{
    /// <summary>
    /// Labels that follow objects of the world on the screen, such as the players' names. Without a
    /// labels panel in the scene no label is made.
    /// </summary>
    public class LabelsPanel : MonoSingleton<LabelsPanel>
    {
        [SerializeField] private TrackerLabel labelPrefab;

        public static TrackerLabel AddLabel(Component owner, Transform pivot, string text, Vector3 offset)
        {
            if (Instance == null)
                return null;
            TrackerLabel label = Instantiate(Instance.labelPrefab, Instance.transform, false);
            label.name = owner != null ? owner.name + " label" : "label";
            label.Track(pivot, offset, text);
            return label;
        }

        public static void RemoveLabel(TrackerLabel label)
        {
            if (label)
                Destroy(label.gameObject);
        }
    }
}
