using UnityEngine;
using UnityEngine.UI;
using Framework.Delegates;
using Framework.UI;

namespace Framework.Utils
{
    /// <summary>
    /// Shows the dialog text of a code (sheet DIALOGS) in the scene's dialog panel. Accept and Close
    /// hide it and call the callbacks given for them. Without a dialog in the scene the text is only
    /// logged.
    /// </summary>
    public class DialogManager : MonoSingleton<DialogManager>
    {
        [SerializeField] private PanelBase panel;
        [SerializeField] private Text message;

        private SimpleDelegate onAccept;
        private SimpleDelegate onClose;

        public static void ShowDialog(string code, SimpleDelegate onAccept = null, SimpleDelegate onClose = null)
        {
            string text = Framework.Localization.Localization.GetLocalizedString(code, "DIALOGS");
            Debug.Log("Dialog " + code + ": " + text);
            if (Instance == null)
                return;
            Instance.onAccept = onAccept;
            Instance.onClose = onClose;
            Instance.message.text = text;
            Instance.panel.Show();
        }

        public void Accept()
        {
            Answer(onAccept);
        }

        public void Close()
        {
            Answer(onClose);
        }

        private void Answer(SimpleDelegate callback)
        {
            onAccept = onClose = null;
            panel.Hide();
            if (callback != null)
                callback();
        }
    }
}
