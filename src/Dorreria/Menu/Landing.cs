/*
 * Drives the opening menu. Awake applies the configured language and the version label. Start
 * shows the splash panels and hides the landing and conditions panels, and ShowLanding later swaps
 * splash for landing. The politics and terms texts act as two tabs: each Show method makes one
 * text visible and dims the other button. Leaving for the teacher or student scene goes through
 * the fade panel, which is activated and then handed the scene name.
 */
namespace Dorreria.Menu
{
    using Framework.Utils;
    using Framework.UI;
    using Framework.UI.Notification;
    using Framework.Localization;
    using UnityEngine.UI;
    using UnityEngine;
    using LitJson;

    public class Landing : MonoBehaviour
    {

        [Header("Scenes")]
        [SerializeField] string studentSceneName;
        [SerializeField] string teacherSceneName;

        [Header("Panels")]
        [SerializeField] PanelBase splashPanel;
        [SerializeField] PanelBase splashLogo;
        [SerializeField] PanelBase landingPanel;
        [SerializeField] PanelBase conditionsPanel;

        [SerializeField] Button politicsButton;
        [SerializeField] Button termsButton;

        [SerializeField] GameObject politicsText;
        [SerializeField] GameObject termsText;

        [Header("Tansitions")]
        [SerializeField] UIFade fadePanel;

        [SerializeField, Header("Localization")]
        SystemLanguage language = SystemLanguage.Spanish;

        public Text textVersion;

        private void Awake()
        {
            // Done in Awake so the language has already changed when other scripts' Start methods
            // run, since Unity calls Awake on a scene's active objects before any of their Start
            // methods.
            LocalizationManager.Instance.ChangeLanguage(language);
            if(textVersion != null)
                textVersion.text = Application.version;
        }

        // Use this for initialization
        void Start()
        {
            if (PlayerNetwork.Instance)
                PlayerNetwork.Instance.transform.parent = transform;
            // Keeps the device screen from dimming or locking while the app runs.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;

            Application.targetFrameRate = 60;

            fadePanel.gameObject.SetActive(true);
            fadePanel.ShowNotification(fadePanel);

            splashPanel.Show(0);
            splashLogo.Show(0);
            landingPanel.Hide(0);
            conditionsPanel.Hide(0);
        }

        public void ShowLanding(){
            // Show is only called when the landing panel is not already active, so a repeat call
            // does not show it again; the splash and conditions panels are hidden either way.
            if(! landingPanel.isActiveAndEnabled)
                landingPanel.Show();
            splashPanel.Hide();
            splashLogo.Hide();
            conditionsPanel.Hide();
        }

        public void ShowConditions()
        {
            conditionsPanel.Show();
        }

        /// <summary>
        /// Reveal the panel 
        /// </summary>
        public void ShowPolitics()
        {
            // The selected tab gets full alpha on its image and text and the other tab gets 0.5,
            // while the text keeps one RGB colour in both states.
            politicsButton.GetComponent<Image>().color = new Color(1, 1, 1, 1f);
            politicsButton.GetComponentInChildren<Text>().color = new Color(0.32f, 0.3f, 0.255f, 1);
            politicsText.SetActive(true);

            termsText.SetActive(false);
            termsButton.GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
            termsButton.GetComponentInChildren<Text>().color = new Color(0.32f, 0.3f, 0.255f, 0.5f);
        }

        /// <summary>
        /// Reveal the panel 
        /// </summary>
        public void ShowTerms()
        {
            politicsButton.GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
            politicsButton.GetComponentInChildren<Text>().color = new Color(0.32f, 0.3f, 0.255f, 0.5f);
            politicsText.SetActive(false);

            termsText.SetActive(true);
            termsButton.GetComponent<Image>().color = new Color(1, 1, 1, 1f);
            termsButton.GetComponentInChildren<Text>().color = new Color(0.32f, 0.3f, 0.255f, 1);
        }

        /// <summary>
        /// Change to the Teacher menu scene
        /// </summary>
        public void SelectTeacherMenu()
        {
            // The fade object is activated before CloseNotification gets the scene name, just as
            // Start activates it before ShowNotification.
            fadePanel.gameObject.SetActive(true);
            fadePanel.CloseNotification(teacherSceneName);
        }

        /// <summary>
        /// Change to the Student menu scene
        /// </summary>
        public void SelectStudentMenu()
        {
            fadePanel.gameObject.SetActive(true);
            fadePanel.CloseNotification(studentSceneName);
        }

        /// <summary>
        /// Quit the application
        /// </summary>
        public void QuitApplication()
        {
            // Application.Quit has no effect in the Unity editor, only in a built player.
            Application.Quit();
        }
    }
}
