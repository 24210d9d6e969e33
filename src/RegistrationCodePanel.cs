/*
 * Collects a student's class code and keeps Continue locked until matchmaking reports a found
 * game. The game-found subscription lasts only from OnEnable to OnDisable. Each edit of the field
 * writes the code to the shared player data and marks the user as a student. Update highlights
 * only the input field that has focus.
 */
using Framework.UI;
using Framework.Utils;
using Dorreria;
using Dorreria.Networking;

using UnityEngine;
using UnityEngine.UI;

public class RegistrationCodePanel : PanelBase
{
    #region Serialized Fields

    [SerializeField, Header("UI Elements")]
    private Button continueButton;
    [SerializeField]
    private InputField codeInputField;

    [SerializeField] private Outline[] inputfieldsOutline;
    #endregion

    #region Private Methods

    private void OnEnable()
    {
        MatchMaker.Instance.onGameFound += GameFound;
		continueButton.interactable = false;

    }

	// Start is called before the first frame update
	void Start()
	{
	}


	private void OnDisable()
    {
        MatchMaker.Instance.onGameFound -= GameFound;
    }

    public void InputFieldChanged()
    {
        if (PlayerData.Instance)
        {
            PlayerData.Instance.data.kind = UserKind.STUDENT;
            PlayerData.Instance.data.code = codeInputField.text;
        }
    }

    /// <summary>
    /// Callback invoked when any game is found on match making process.
    /// </summary>
    private void GameFound()
    {
        continueButton.interactable = true;
    }

    #endregion

    public void Update()
	{
        foreach (var outline in inputfieldsOutline)
        {
            // Each outline must share a GameObject with an InputField, because that field's focus
            // state decides whether the outline shows.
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
