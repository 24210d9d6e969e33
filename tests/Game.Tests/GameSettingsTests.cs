/*
 * Drives the teacher menu's game settings through text commands, saving, overwriting, loading and
 * deleting a settings file named clase1 in the persistent data folder. The constructor opens the
 * settings popup. Do runs one command, checks that it was accepted and lets half a second of
 * frames pass. Choose goes through the file browser with the fixed name. Saved reads the file back
 * so the test can check its JSON at each step.
 */
using System.IO;
using Host;
using Host.Scenes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameSettingsTests : EngineTest
{
    /// <summary>
    /// Path of the first cloned variable field's input, which the saved JSON entry named Race
    /// duration shows to be the duration setting.
    /// </summary>
    const string Duration = "Canvas/GameSettings/Variables/VariableField(Clone)/Value";

    /// <summary>The teacher menu with its settings popup open.</summary>
    public GameSettingsTests()
    {
        Scenes.RegisterAll();
        Engine.LoadScene(Scenes.TeacherMenu);
        Run(0.5f);
        Assert.Equal("clicked Canvas/Settings", Commands.Execute("click Canvas/Settings"));
        Run(0.5f);
    }

    static string Saved() { return System.IO.File.ReadAllText(Path.Combine(Application.persistentDataPath, "clase1.txt")); }

    static void Do(string line)
    {
        // Any reply other than a click or typing acknowledgement, such as a missing object, fails
        // the test here rather than at a later assertion.
        Assert.Matches("^(clicked|typed into) ", Commands.Execute(line));
        Run(0.5f);
    }

    static void Choose(string button)
    {
        Do("click Canvas/GameSettings/" + button);
        Do("type Canvas/FileBrowser/FileName clase1");
        Do("click Canvas/FileBrowser/Action");
    }

    [Fact]
    public void SettingsAreSavedOverwrittenAfterConfirmationLoadedBackAndDeletedAfterConfirmation()
    {
        Do("type " + Duration + " 200");
        Choose("Save");
        Assert.Contains("{\"Name\":\"Race duration\",\"type\":2,\"value\":\"200\"}", Saved());

        Do("type " + Duration + " 240");
        Choose("Save");
        // Saving over an existing name asks for confirmation first, and the file keeps its old
        // value until Yes is clicked.
        Assert.Contains("overwrite\nclase1?", Commands.Find("Canvas/Confirmation/Title").GetComponent<Text>().text);
        Assert.Contains("\"200\"", Saved());
        Do("click Canvas/Confirmation/Yes");
        Assert.Contains("\"240\"", Saved());

        Do("type " + Duration + " 120");
        Do("click Canvas/GameSettings/Load");
        Do("click Canvas/FileBrowser/Files/FileButton(Clone)/Button");
        Assert.Equal("240", Commands.Find(Duration).GetComponent<InputField>().text);

        Choose("Delete");
        Assert.True(Commands.Find("Canvas/Confirmation").activeSelf);
        Do("click Canvas/Confirmation/Yes");
        Assert.False(System.IO.File.Exists(Path.Combine(Application.persistentDataPath, "clase1.txt")));
        Do("click Canvas/GameSettings/Load");
        Assert.Equal("no object at Canvas/FileBrowser/Files/FileButton(Clone)", Commands.Execute("click Canvas/FileBrowser/Files/FileButton(Clone)"));
    }
}
