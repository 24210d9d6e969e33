/*
 * Collects a teacher's code and password, and moves on to the next panel once the server confirms
 * the teacher was saved. Each edit writes both values to the shared player data and rechecks the
 * Continue rule. The save-success handler stays attached from Awake to OnDestroy, so it remains
 * subscribed while the panel is disabled.
 */
using Framework.UI;
using Framework.Utils;
using Dorreria.Networking;
using Dorreria.Menu.Teacher;

using UnityEngine;
using UnityEngine.UI;

public class TeacherRegistrationCodePanel : PanelBase
{
    #region Serialized Fields

    [SerializeField, Header("UI Elements")]
    private Button continueButton;
    [SerializeField]
    private InputField codeInputField;
	[SerializeField]
	private InputField passwordInputField;

    [SerializeField]
    PanelBase nextPanel;
	[SerializeField] private Outline[] inputfieldsOutline;

    #endregion

    #region Private Methods

    private void Awake()
	{
		base.Awake();
		ConnectionDelegate.saveTeacherSuccessfulHandler += EnterNewUser;
    }


	private void OnDestroy()
	{
		ConnectionDelegate.saveTeacherSuccessfulHandler -= EnterNewUser;
	}

	private void OnEnable()
    {
        continueButton.interactable = false;

    }

	/// <summary>
	/// Continue needs a password and a code of at least six characters, and locks again when the
	/// fields no longer have them.
	/// </summary>
	public void InputFieldChanged()
    {
        if (PlayerData.Instance)
        {
            PlayerData.Instance.data.code = codeInputField.text;
            PlayerData.Instance.data.password = passwordInputField.text;
        }
        continueButton.interactable = false;
        // A code such as "ABC12" keeps Continue locked, while "ABC123" together with any password
        // opens it.
        if(!string.IsNullOrEmpty(codeInputField.text) && !string.IsNullOrEmpty(passwordInputField.text) && codeInputField.text.Length >= 6)
        {
            continueButton.interactable = true;
        }
    }

	void EnterNewUser(){
		// The fresh record keeps only the name, password, code and teacher kind, so other fields
		// set earlier, such as email, are dropped.
		UserInfo info = new UserInfo();
		info.name = PlayerData.Instance.data.name;
		info.password = PlayerData.Instance.data.password;
		info.code = codeInputField.text;
		info.kind = UserKind.TEACHER;
		PlayerData.Instance.data = info;

		// Navigation happens only when a TeacherMenu instance exists.
		if (TeacherMenu.Instance){
			TeacherMenu.Instance.ShowOtherPanel(nextPanel);
		}
	}

    #endregion

    public void Update()
	{
        foreach (var outline in inputfieldsOutline)
        {
            if (outline.GetComponent<InputField>().isFocused)
            {
                outline.enabled = true;
            }
            else
            {
                outline.enabled = false;
            }
        }
	}
}
