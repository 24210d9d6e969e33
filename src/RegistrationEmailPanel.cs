/*
 * Collects an email for the student, stores it as the parent email and allows Continue only while
 * the field is non-empty. Update outlines only the input field that has focus.
 */
using Framework.UI;
using Framework.Utils;
using Dorreria;
using Dorreria.Networking;

using UnityEngine;
using UnityEngine.UI;

public class RegistrationEmailPanel : PanelBase
{
    #region Serialized Fields

    [SerializeField, Header("UI Elements")]
    private Button continueButton;
    [SerializeField]
    private InputField emailInputField;

    [SerializeField] private Outline[] inputfieldsOutline;
	#endregion

	#region Private Methods

	private void OnEnable()
    {
        continueButton.interactable = false;

    }

	/// <summary>
	/// The text is stored as typed; the button is enabled while the value is non-empty.
	/// </summary>
	public void InputFieldChanged()
    {
        if (PlayerData.Instance)
        {
            PlayerData.Instance.data.parent_email = emailInputField.text;
        }

        // Resetting first means that clearing the field locks Continue again, instead of leaving
        // it open from an earlier edit.
        continueButton.interactable = false;
        if(!string.IsNullOrEmpty(emailInputField.text)){
            continueButton.interactable = true;
        }
    }
	#endregion

	public void Update()
	{
		foreach (var outline in inputfieldsOutline)
		{
			// Each outline needs an InputField on its own GameObject, and that field's focus
			// decides the highlight.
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
