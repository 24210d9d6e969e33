using System.IO;
using Framework.Data;
using Framework.UI;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameSettingsTests : EngineTest
{
    readonly GameSettingsPanel settings;

    /// <summary>The settings popup with its file browser and confirmation prompt, wired as their scene would be.</summary>
    public GameSettingsTests()
    {
        Transform canvas = Ui.Canvas("Canvas").transform;

        GameObject field = Engine.CreatePrefab("VariableField");
        field.AddComponent<RectTransform>();
        var variableField = field.AddComponent<VariableField>();
        variableField.Set("nameLabel", Ui.Text("Name", field.transform, ""))
            .Set("valueInput", Ui.Add<InputField>("Value", field.transform))
            .Set("valueToggle", Ui.Add<Toggle>("Toggle", field.transform));

        var confirmation = Ui.Add<ConfirmationPanel>("Confirmation", canvas);
        confirmation.title = Ui.Text("Title", confirmation.transform, "");
        confirmation.startsHidden = true;

        var browser = Ui.Add<FileBrowserPanel>("FileBrowser", canvas);
        browser.startsHidden = true;
        browser.titleLabel = Ui.Text("Title", browser.transform, "");
        browser.contentRoot = Ui.Node("Files", browser.transform).transform;
        browser.fileButtonPrefab = Engine.CreatePrefab("FileButton");
        Ui.Button("Button", browser.fileButtonPrefab.transform, "", null, null);
        browser.filenameInputField = Ui.Add<InputField>("FileName", browser.transform);
        browser.filenameInputField.onEndEdit.Wire(browser, nameof(FileBrowserPanel.OnEndEdit));
        browser.actionButton = Ui.Button("Action", browser.transform, "", browser, nameof(FileBrowserPanel.ConfirmAction));
        browser.confirmationPanel = confirmation;
        Ui.Button("Yes", confirmation.transform, "Sí", browser, nameof(FileBrowserPanel.ExecuteAction));

        settings = Ui.Add<GameSettingsPanel>("Settings", canvas);
        settings.Set("variableFieldPrefab", field).Set("contentRoot", Ui.Node("Content", settings.transform).transform)
            .Set("fileBrowserPanel", browser);
        Run(0.1f);
    }

    static string File(string name) { return Path.Combine(Application.persistentDataPath, name + ".txt"); }

    void Choose(string name)
    {
        Run(0.5f);
        Assert.Equal("typed into Canvas/FileBrowser/FileName", Commands.Execute("type Canvas/FileBrowser/FileName " + name));
        Assert.Equal("clicked Canvas/FileBrowser/Action", Commands.Execute("click Canvas/FileBrowser/Action"));
        Run(0.5f);
    }

    [Fact]
    public void SettingsAreSavedLoadedBackAndDeletedAfterConfirmation()
    {
        GameSettings.Variable duration = GameSettings.Instance.VariableDict["Race duration"];
        settings.Save();
        Choose("clase");
        Assert.Contains("\"Race duration\"", System.IO.File.ReadAllText(File("clase")));

        duration.value = "120";
        settings.Load();
        Assert.True(Commands.Find("Canvas/FileBrowser/Files/FileButton(Clone)").activeInHierarchy);
        Choose("clase");
        Assert.Equal("300", duration.value);

        settings.Delete();
        Choose("clase");
        Assert.True(System.IO.File.Exists(File("clase")));
        Commands.Execute("click Canvas/Confirmation/Yes");
        Assert.False(System.IO.File.Exists(File("clase")));
    }
}
