/*
 * Switches one screen among three views (landing, test and help) by showing one PanelAnimations
 * panel and hiding the other two. Start opens it on the landing view.
 */
namespace Dorreria.Menu
{
	using UnityEngine;
    using Framework.UI;

	public class FlexTest : MonoBehaviour
	{
        [SerializeField] PanelAnimations landingPanel;
        [SerializeField] PanelAnimations testPanel;
        [SerializeField] PanelAnimations helpPanel;
        [SerializeField] Framework.UI.PanelBase topButtons;

        // Use this for initialization
        void Start()
		{
			ShowLanding();
		} 

		void OnEnable()
		{

		}

		public void ShowLanding()
		{
            landingPanel.Show();
            topButtons.Show();
            helpPanel.Hide();
            testPanel.Hide();
		}

		public void ShowFlex()
		{
            landingPanel.Hide();
            topButtons.Show();
            helpPanel.Hide();
            testPanel.Show();
		}

		public void ShowHelp()
		{
            landingPanel.Hide();
            testPanel.Hide();
            // Help is the one view that also hides the top buttons; the other two views show them.
            topButtons.Hide();
            helpPanel.Show();
        }
	}
}
