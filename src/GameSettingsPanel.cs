/*
 * Popup that shows one VariableField per GameSettings variable and saves, loads or deletes the
 * settings as .txt files in Application.persistentDataPath. Save, Load and Delete each open the
 * shared FileBrowserPanel with a file action and a predicate that decides whether to ask first.
 * Overwriting asks only when the file exists, loading never asks and deleting always asks.
 */
using UnityEngine;
using UnityEngine.UI;
using Framework.UI;
using Framework.Data;
using System.Collections.Generic;
using System.IO;

public class GameSettingsPanel : PopupPanel 
{
	private List<VariableField> variableFields = new List<VariableField>();

	[SerializeField] private GameObject variableFieldPrefab;
	[SerializeField] private Transform contentRoot;

	[SerializeField] private FileBrowserPanel fileBrowserPanel;

	protected override void Awake()
	{
		base.Awake();
		for(int i = 0; i < GameSettings.Instance.variables.Count; i++)
		{
			// Fields are created once, in Awake, in variable-list order and bound by name through
			// VariableDict; UpdateInfo only refreshes them.
			VariableField variableField = Instantiate(variableFieldPrefab, contentRoot, false).GetComponent<VariableField>();
			variableField.SetVariable(GameSettings.Instance.VariableDict[GameSettings.Instance.variables[i].Name]);
			variableFields.Add(variableField);
		}
	}

	public override void UpdateInfo ()
	{
		foreach(VariableField variableField in variableFields)
		{
			variableField.UpdateInfo();
		}
	}

	public void Save()
	{
		fileBrowserPanel.Show(EFileBrowserMode.Save , SaveSettingsFile, RequestOverwriteConfirmation);
	}

	public void Load()
	{
		fileBrowserPanel.Show(EFileBrowserMode.Load, LoadSettingsFile, RequestLoadConfirmation);
	}

	public void Delete()
	{
		fileBrowserPanel.Show(EFileBrowserMode.Delete, DeleteSettingsFile, RequestDeleteConfirmation);
	}

	void SaveSettingsFile(string filename)
	{
		// The browser passes a bare name, so the folder and the .txt extension are added here, the
		// same way as in the other handlers.
		filename = Path.Combine(Application.persistentDataPath, filename + ".txt");
		File.WriteAllText(filename, GameSettings.Serialize());
	}

	bool RequestOverwriteConfirmation(string filename)
	{
		filename = Path.Combine(Application.persistentDataPath, filename + ".txt");
		return File.Exists(filename);
	}

	void LoadSettingsFile(string filename)
	{
		filename = Path.Combine(Application.persistentDataPath, filename + ".txt");
		GameSettings.Deserialize(File.ReadAllText(filename));
		// Refreshes the fields so they show the loaded values.
		UpdateInfo();
	}

	bool RequestLoadConfirmation(string fiename)
	{
		return false;
	}

	void DeleteSettingsFile(string filename)
	{
		filename = Path.Combine(Application.persistentDataPath, filename + ".txt");
		File.Delete(filename);
	}

	bool RequestDeleteConfirmation(string fiename)
	{
		return true;
	}
}
