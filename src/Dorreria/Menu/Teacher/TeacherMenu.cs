namespace Dorreria.Menu.Teacher
{
    using System.Collections;
    using Dorreria.Networking;
    using Framework.UI;
    using Framework.Utils;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// The teacher's menu, where the user acts as a teacher: one panel at a time, from the login
    /// through the group, the lesson and the level to the start of the class session.
    /// </summary>
    public class TeacherMenu : MonoSingleton<TeacherMenu>
    {
        [SerializeField] GameInfo game;
        [SerializeField] PanelBase firstPanel;
        [SerializeField] PanelBase groupsPanel;
        [SerializeField] InputField emailInput;
        [SerializeField] InputField passwordInput;

        PanelBase current;

        void Start()
        {
            PlayerData.Instance.data.kind = UserKind.TEACHER;
            if (MatchMaker.Instance)
                MatchMaker.Instance.game = game;
            ShowOtherPanel(firstPanel);
        }

        public void ShowOtherPanel(PanelBase panel)
        {
            if (current != null && current != panel)
                current.Hide();
            current = panel;
            panel.Show();
        }

        /// <summary>
        /// Logs the teacher in, then shows the groups to choose from.
        /// </summary>
        public void Login()
        {
            StartCoroutine(LoginCoroutine());
        }

        IEnumerator LoginCoroutine()
        {
            RequestsManager.Instance.TeacherLogin(emailInput.text, passwordInput.text);
            while (RequestsManager.Instance.busy)
                yield return null;
            if (RequestsManager.Instance.success)
                ShowOtherPanel(groupsPanel);
        }
    }
}
