/*
 * Walks a teacher through registration in the teacher menu with host text commands, waiting on the
 * web API with Backend.Await. UpToTheCode fills the registration panels and leaves the password
 * typed on the code panel. Register then enters a six-character code and submits it. Each test
 * afterwards checks either the login that follows or the dialog logged when the save is refused.
 */
using System;
using Host;
using Host.Scenes;
using UnityEngine;
using Xunit;

/// <summary>A teacher's registration in the teacher menu, against the backend stand-in.</summary>
[Collection("Backend")]
public class TeacherRegistrationTests : EngineTest
{
    public TeacherRegistrationTests(Backend backend)
    {
        Scenes.RegisterAll();
        Engine.LoadScene(Scenes.TeacherMenu);
        Run(1f);
    }

    /// <summary>From the login: name and e-mail, then the password on the code panel.</summary>
    static void UpToTheCode(string email)
    {
        // Execute returns "clicked" plus the path only when the button can be pressed, so these
        // asserts prove each step was reachable.
        Assert.Equal("clicked Canvas/Login/Register", Commands.Execute("click Canvas/Login/Register"));
        Run(1f);
        Commands.Execute("type Canvas/Registration/Name Marta Gil");
        Commands.Execute("type Canvas/Registration/Email " + email);
        Assert.Equal("clicked Canvas/Registration/Continue", Commands.Execute("click Canvas/Registration/Continue"));
        Run(1f);
        Commands.Execute("type Canvas/RegistrationCode/Password secreto");
    }

    /// <summary>A six-character code and Continue, answered by the web API.</summary>
    static void Register()
    {
        Commands.Execute("type Canvas/RegistrationCode/Code PROFE1");
        Assert.Equal("clicked Canvas/RegistrationCode/Continue", Commands.Execute("click Canvas/RegistrationCode/Continue"));
        Backend.Await();
        Run(1f);
    }

    [Fact]
    public void NewTeacherRegistersKeepsTheirIdAndLogsInWithNoGroup()
    {
        // A random six-character hex suffix makes the e-mail new on each run, unlike the taken
        // address in the next test.
        string email = "marta" + Guid.NewGuid().ToString("N").Substring(0, 6) + "@escuela.test";
        UpToTheCode(email);
        // A five-character code keeps Continue unpressable. Register then types the six-character
        // PROFE1.
        Commands.Execute("type Canvas/RegistrationCode/Code PROF1");
        Assert.EndsWith("can't be pressed now", Commands.Execute("click Canvas/RegistrationCode/Continue"));
        Register();
        int id = PlayerData.Instance.data.id;
        Assert.True(id > 0);
        Assert.True(Commands.Find("Canvas/Login").activeInHierarchy);

        Commands.Execute("type Canvas/Login/Email " + email);
        Commands.Execute("type Canvas/Login/Password secreto");
        Commands.Execute("click Canvas/Login/Enter");
        Backend.Await();
        Run(1f);
        // Logging in with the same e-mail and password brings back the same id and name. With no
        // group yet, Continue on the Groups panel cannot be pressed.
        Assert.Equal(id, PlayerData.Instance.data.id);
        Assert.Equal("Marta Gil", PlayerData.Instance.data.name);
        Assert.True(Commands.Find("Canvas/Groups").activeInHierarchy);
        Assert.EndsWith("can't be pressed now", Commands.Execute("click Canvas/Groups/Continue"));
    }

    [Fact]
    public void TakenEmailShowsItsDialogAndStaysOnTheCode()
    {
        string logged = null;
        // Keeps the last log line starting with Dialog. The handler is removed before the asserts
        // so it does not outlive the test.
        Application.LogCallback log = (text, trace, type) => { if (text.StartsWith("Dialog")) logged = text; };
        Application.logMessageReceived += log;
        UpToTheCode("maestra@escuela.test");
        Register();
        Application.logMessageReceived -= log;
        Assert.False(RequestsManager.Instance.success);
        Assert.StartsWith("Dialog 104", logged);
        Assert.True(Commands.Find("Canvas/RegistrationCode").activeInHierarchy);
    }

    [Fact]
    public void AnErrorPageForTheSaveShowsItsDialogAndStaysOnTheCode()
    {
        string logged = null;
        Application.LogCallback log = (text, trace, type) => { if (text.StartsWith("Dialog")) logged = text; };
        Application.logMessageReceived += log;
        UpToTheCode("marta" + Guid.NewGuid().ToString("N").Substring(0, 6) + "@escuela.test");
        // With ErrorPage set, the backend answers the save with an error page, and the result is
        // dialog 902 instead of the refusal seen for a taken e-mail.
        Backend.ErrorPage();
        Register();
        Application.logMessageReceived -= log;
        Assert.False(RequestsManager.Instance.success);
        Assert.StartsWith("Dialog 902", logged);
        Assert.True(Commands.Find("Canvas/RegistrationCode").activeInHierarchy);
    }
}
