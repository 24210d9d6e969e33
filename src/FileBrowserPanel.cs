/*
 * Popup that lists the files of Application.persistentDataPath as buttons and hands a chosen
 * filename to a caller-supplied action. Show stores the mode, the action and the confirmation
 * predicate, and UpdateInfo rebuilds the buttons. A file button copies its name into the input
 * field and runs the action at once. ConfirmAction first asks the predicate, and when it returns
 * true it shows the confirmation panel instead of acting. ExecuteAction hides both panels, then
 * calls the action with the input field text.
 */
using UnityEngine;
using UnityEngine.UI;
using Framework.UI;
using System.IO;
using System.Collections.Generic;
using Framework.Data;

public class FileBrowserPanel : PopupPanel 
{
	public Text titleLabel;
	public GameObject fileButtonPrefab;
	public Transform contentRoot;

	public InputField filenameInputField;
	public Button actionButton;
	
	public ConfirmationPanel confirmationPanel;

	private List<GameObject> fileButtons = new List<GameObject>();
	private EFileBrowserMode mode;
	private UnityEngine.Events.UnityAction<string> action;
	/// <summary>
	/// Returns true when the typed filename needs a confirmation step before the action runs.
	/// </summary>
	private boolDelegate confirmationRequestDelegate;

	public delegate bool boolDelegate(string filename);

	public override void UpdateInfo()
	{
		ClearFileButtons();
		// Names are shown without extensions, so files that differ only by extension produce
		// buttons with the same label.
		GetFileButtons(Application.persistentDataPath);
	}

	public void Show(EFileBrowserMode mode, UnityEngine.Events.UnityAction<string> action, boolDelegate confirmationRequestDelegate)
	{
		this.mode = mode;
		this.action = action;
		this.confirmationRequestDelegate = confirmationRequestDelegate;

		titleLabel.text = this.mode.ToString(); 
		// The panel may still be hidden (inactive) here, so the label is looked up among inactive children too.
		actionButton.GetComponentInChildren<Text>(true).text = this.mode.ToString(); 
		// The action button works only once a filename is present; OnEndEdit repeats this check
		// after each edit.
		actionButton.interactable = !string.IsNullOrEmpty( filenameInputField.text );

		Show(0f);
	}

	void ClearFileButtons()
	{
		for(int i = 0; i < fileButtons.Count; i++)
		{
			Destroy(fileButtons[i]);
		}
		fileButtons.Clear();
	}

	void GetFileButtons(string path)
	{
		string[] fileEntries = Directory.GetFiles(path);
		foreach(string file in fileEntries)
		{
			AddFileButton(Path.GetFileNameWithoutExtension(file));
		}
	}

	void AddFileButton(string fileName)
	{
		GameObject buttonObject = Instantiate(fileButtonPrefab);
		buttonObject.GetComponentInChildren<Text>().text = fileName;
		buttonObject.transform.SetParent(contentRoot);
		buttonObject.transform.localScale = Vector3.one;

		fileButtons.Add(buttonObject);

		buttonObject.GetComponentInChildren<Button>().onClick.AddListener(() => {
			ExecuteButtonAction(fileName);
		});
	}

	public void OnEndEdit(string text)
	{
		actionButton.interactable = !string.IsNullOrEmpty( filenameInputField.text );
	}

	public void ConfirmAction()
	{
		var modeString = mode.ToString();
		// For example, Save becomes "overwrite" in the prompt, while Load and Delete are simply
		// lowercased.
		modeString = modeString.ToLower().Replace("save", "overwrite");
		if(confirmationRequestDelegate(filenameInputField.text))
		{
			confirmationPanel.Show("Aare you sure to " + modeString + "\n" + filenameInputField.text + "?");
		}
		else
		{
			ExecuteAction();
		}
	}

	public void ExecuteButtonAction(string filename)
	{
		filenameInputField.text = filename;
		ExecuteAction();
	}

	public void ExecuteAction()
	{
		confirmationPanel.Hide(0);
		Hide(confirmationPanel.duration);
		// The action runs after both hide calls and receives the bare name from the input field.
		action(filenameInputField.text);
	}
}
