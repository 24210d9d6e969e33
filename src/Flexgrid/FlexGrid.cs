using System.Collections.Generic;
using UnityEngine;

namespace Flexgrid {
    /// <summary>
    /// Lays out its FlexItem children across its rect: side by side in landscape, each as wide as its
    /// share of the items' widths; one above the other in portrait, by their heights.
    /// </summary>
    [ExecuteInEditMode]
    public class FlexGrid : MonoBehaviour {
        public enum editOrientation { LandScape, Portrait }

        public editOrientation EditOrientation;
        public DeviceOrientation orientation;

        public void CallFromChild() {
            UpdateWidths();
        }

        public void UpdateWidths() {
            List<FlexItem> items = new List<FlexItem>();
            foreach (Transform child in transform) {
                FlexItem item = child.GetComponent<FlexItem>();
                if (item != null && child.gameObject.activeSelf)
                    items.Add(item);
            }

            bool landscape = EditOrientation == editOrientation.LandScape;
            float total = 0;
            foreach (FlexItem item in items)
                total += landscape ? item.Width : item.Height;
            if (total <= 0)
                return;

            float start = 0;
            foreach (FlexItem item in items) {
                float share = (landscape ? item.Width : item.Height) / total;
                RectTransform rect = (RectTransform)item.transform;
                rect.anchorMin = landscape ? new Vector2(start, 0) : new Vector2(0, 1 - start - share);
                rect.anchorMax = landscape ? new Vector2(start + share, 1) : new Vector2(1, 1 - start);
                rect.offsetMin = rect.offsetMax = Vector2.zero;
                start += share;
            }
        }
    }
}
