namespace Dorreria.Menu.Teacher
{
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// A tile of one of the lesson panel's three columns, named by its key. Choosing it sets its
    /// column's key on the panel; the info button shows the lesson's information.
    /// </summary>
    public class ThemePanelItem : MonoBehaviour
    {
        /// <summary>
        /// The column the tile belongs to: 1, 2 or 3.
        /// </summary>
        [SerializeField] int column = 1;
        [SerializeField] Text label;
        [SerializeField] Text subLabel;
        [SerializeField] GameObject highlight;

        ChooseLessonPanel panel;

        public string key { get; private set; }

        public void Init(string key, string label, string subLabel, ChooseLessonPanel panel)
        {
            this.key = name = key;
            this.label.text = label;
            this.subLabel.text = subLabel;
            this.panel = panel;
            Release();
        }

        public void Press()
        {
            highlight.SetActive(true);
        }

        public void Release()
        {
            highlight.SetActive(false);
        }

        public void Choose()
        {
            if (column == 1)
                panel.SetFirstColumn(key);
            else if (column == 2)
                panel.SetSecondColumn(key);
            else
                panel.SetThirdColumn(key);
        }

        public void ShowInfo()
        {
            panel.ShowInfo(key);
        }
    }
}
