/*
 * Collects a student's first and last name into the shared player data. Continue opens only when
 * both fields are filled and pass the bad-word check. A rejected entry empties both fields and
 * shows dialog 107.
 */
using Framework.UI;
using Framework.Utils;
using Dorreria;
using Dorreria.Networking;

using UnityEngine;
using UnityEngine.UI;

public class RegistrationNamePanel : PanelBase
{
    #region Serialized Fields

    [SerializeField, Header("UI Elements")]
    private Button continueButton;
    [SerializeField]
    private InputField nameInputField;
    [SerializeField]
    private InputField lastnameInputField;

    [SerializeField] private Outline[] inputfieldsOutline;
    #endregion

    #region Private Methods

    private void OnEnable()
    {
        continueButton.interactable = false;

    }

	public void InputFieldChanged()
    {
        if (PlayerData.Instance)
        {
            PlayerData.Instance.data.name = nameInputField.text;
            PlayerData.Instance.data.lastname = lastnameInputField.text;
        }

        // Locking first means any empty or rejected input leaves Continue closed.
        continueButton.interactable = false;
        if(!string.IsNullOrEmpty(nameInputField.text) && !string.IsNullOrEmpty(lastnameInputField.text)){
            // The two names are checked joined with no separator, so "Ana" and "Lopez" are tested
            // as "AnaLopez".
            if (!BadWordsChecker.IsBadWord(nameInputField.text + lastnameInputField.text))
            {
                continueButton.interactable = true;
            } else {
				nameInputField.text = "";
				lastnameInputField.text = "";
				nameInputField.text = null;
				lastnameInputField.text = null;
				DialogManager.ShowDialog("107");
            }
        }
    }
	#endregion


}
