/*
 * Collects the parent's email for a new student and submits the registration, either with that
 * email or without one. Each edit stores the text in the shared player data. A rejected word
 * clears the field and shows dialog 107.
 */
using Framework.UI;
using Framework.Utils;
using Dorreria;
using Dorreria.Networking;

using UnityEngine;
using UnityEngine.UI;

public class RegistrationParentEmailPanel : PanelBase
{
    #region Serialized Fields

    [SerializeField,Header("UI Elements")]
    private Button continueButton;
    [SerializeField]
    private InputField parentEmailInputField;

	#endregion

	#region Private Methods

	private void OnEnable()
    {
		parentEmailInputField.text = "";
        continueButton.interactable = false;
      
    }

	public void InputFieldChanged()
    {
        if (PlayerData.Instance)
        {
            PlayerData.Instance.data.parent_email = parentEmailInputField.text;
        }

        // Continue is not locked again in this method, so once a clean, non-empty address unlocks
        // it, it stays open until the next OnEnable.
        if(!string.IsNullOrEmpty(parentEmailInputField.text)){
            if (!BadWordsChecker.IsBadWord(parentEmailInputField.text))
            {
				continueButton.interactable = true;
            } else {
				parentEmailInputField.text = "";
				parentEmailInputField.text = null;
				DialogManager.ShowDialog("107");
            }

        }


    }
	#endregion

    public void SaveStudent()
    {
        RequestsManager.Instance.SaveStudent();
    }
    public void NoEmail()
    {
		parentEmailInputField.text = "";
		parentEmailInputField.text = null;
		RequestsManager.Instance.SaveStudent();
    }

}
