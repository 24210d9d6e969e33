namespace Dorreria.Menu.Student
{
    using System.Collections;
    using Dorreria.Networking;
    using Framework.UI;
    using Framework.Utils;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// The student's menu: one panel at a time, for registering or logging in with the class code,
    /// and then joining the class session.
    /// </summary>
    public class StudentMenu : MonoSingleton<StudentMenu>
    {
        public PanelBase loginPanel;
        public PanelBase registrationPasswordPanel;

        [SerializeField] PanelBase firstPanel;
        [SerializeField] InputField userInput;
        [SerializeField] InputField passwordInput;
        [SerializeField] InputField codeInput;

        PanelBase current;

        /// <summary>Shows the first panel and replays the web calls queued while the web API was down.</summary>
        void Start()
        {
            ShowPanel(firstPanel);
            if (QueueManager.Instance.calls.Count > 0)
                StartCoroutine(QueueManager.Instance.CheckInternetConnection());
        }

        public void ShowPanel(PanelBase panel)
        {
            if (current != null && current != panel)
                current.Hide();
            current = panel;
            panel.Show();
        }

        /// <summary>
        /// Logs the student in with the class code, then looks for the class's session and joins it.
        /// </summary>
        public void Login()
        {
            StartCoroutine(LoginCoroutine());
        }

        IEnumerator LoginCoroutine()
        {
            PlayerData.Instance.data.code = codeInput.text;
            RequestsManager.Instance.StudentLogin(userInput.text, passwordInput.text, codeInput.text);
            while (RequestsManager.Instance.busy)
                yield return null;
            if (RequestsManager.Instance.success)
                MatchMaker.Instance.StartNetworkManagerClient();
        }
    }
}
