/*
 * Collects a teacher's name and email into the shared player data. Continue is locked each time
 * the panel is enabled and is opened again only by InputFieldChanged. Update outlines only the
 * input field that has focus.
 */
using Framework.UI;
using Framework.Utils;

using UnityEngine;
using UnityEngine.UI;

public class TeacherRegistrationUsernamePanel : PanelBase
{
    #region Serialized Fields

    [SerializeField, Header("UI Elements")]
    private Button continueButton;
    [SerializeField]
    private InputField nameInputField;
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
	/// Name and email are stored as typed, and Continue is open while both are non-empty.
	/// </summary>
	public void InputFieldChanged()
    {
        if (PlayerData.Instance)
        {
            PlayerData.Instance.data.name = nameInputField.text;
            PlayerData.Instance.data.email = emailInputField.text;
        }

        // Locking first means that emptying either field closes Continue again.
        continueButton.interactable = false;
        if(!string.IsNullOrEmpty(nameInputField.text) && !string.IsNullOrEmpty(emailInputField.text)){
            continueButton.interactable = true;
        }
    }
	#endregion

	public void Update()
	{
        foreach(var outline in inputfieldsOutline){
            // Each outline must sit on a GameObject with an InputField, and that field's focus
            // turns the outline on.
            if (outline.GetComponent<InputField>().isFocused)
            {
                outline.enabled = true;
            } else {
                outline.enabled = false;
            }
        }
	}
}
