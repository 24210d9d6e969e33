/*
 * Shows the saved-student modal and the gel panel when a student save succeeds; JoinGame closes
 * the modal and starts the network client. The success handler stays attached from Awake until
 * OnDestroy.
 */
using Framework.Utils;
using Framework.UI;
using Dorreria.Networking;

using UnityEngine;
using UnityEngine.UI;

public class SavedModal : MonoBehaviour
{
	public PanelBounced panel;
	[SerializeField]
	private PanelBase gelPanel;
    void Awake()
    {
		panel.Hide();
		ConnectionDelegate.saveStudentSuccessfulHandler += ShowModal;

    }
    private void OnDestroy()
    {
		panel.Hide();
		ConnectionDelegate.saveStudentSuccessfulHandler -= ShowModal;

    }
    void ShowModal(){
		panel.Show();
		gelPanel.Show();
    }
	public void JoinGame()
	{
		panel.Hide();
		MatchMaker.Instance.StartNetworkManagerClient();
	}

}
