/*
 * Starts student registration by choosing a username and asking the server whether it is free.
 * Enabling the panel replaces the shared player data with a fresh record, so earlier entries are
 * dropped. Edits store the name, and Continue opens only after a bad-word check passes.
 * CheckUsername then waits for the request to finish, and either moves to the next panel or clears
 * the field.
 */
using Framework.UI;
using Framework.Utils;
using Dorreria;
using Dorreria.Networking;

using System.Collections;

using UnityEngine;
using UnityEngine.UI;

public class RegistrationUserPanel : PanelBase
{
    #region Serialized Fields

    [SerializeField, Header("UI Elements")]
    private Button continueButton;
    [SerializeField]
    private InputField usernameInputField;

    [SerializeField]
    PanelBase nextPanel;

    [SerializeField] private Outline[] inputfieldsOutline;
    #endregion

    #region Private Methods

    private void OnEnable()
    {
        continueButton.interactable = false;
        usernameInputField.text = "";

        PlayerData.Instance.data = new UserInfo();

    }

	public void InputFieldChanged()
    {
        if (PlayerData.Instance)
        {
            PlayerData.Instance.data.user_name = usernameInputField.text;
        }

        continueButton.interactable = false;
        if(!string.IsNullOrEmpty(usernameInputField.text))
        {
            if (!BadWordsChecker.IsBadWord(usernameInputField.text))
            {
                continueButton.interactable = true;
            }
            else {
				usernameInputField.text = "";
				usernameInputField.text = null;
				DialogManager.ShowDialog("107");

            }
        }
    }

    #endregion

    public void CheckUsername()
    {
		// Clearing the flag first stops a true result from an earlier check from letting this one
		// through.
		RequestsManager.Instance.isAvailable = false;

		RequestsManager.Instance.CheckUsername();

        StartCoroutine(UsernameChecked());
    }

    IEnumerator UsernameChecked()
    {
        // Polls every 0.1 s until RequestsManager stops reporting busy, and only then reads the
        // result.
        while (RequestsManager.Instance.busy)
        {
            yield return new WaitForSeconds(0.1f);

        }

        if(RequestsManager.Instance.isAvailable == false)
        {
            usernameInputField.text = "";
            usernameInputField.text = null;
            continueButton.interactable = false;
        } else
        {
            nextPanel.Show();
            Hide();
        }
    }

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
