/*
 * Calls RequestsManager directly, outside any menu flow, and checks the flags and the PlayerData
 * it fills from the web API's replies. Each request is followed by Backend.Await, which blocks
 * until it is answered. Failures are read from the success flag and from logged Dialog messages.
 */
using System;
using Framework.Utils;
using Host.Scenes;
using UnityEngine;
using Xunit;

/// <summary>The web API calls of the menus, through RequestsManager, against the backend stand-in.</summary>
[Collection("Backend")]
public class WebTests : EngineTest
{
    public WebTests(Backend backend)
    {
        Scenes.RegisterAll();
        Engine.LoadScene(Scenes.StudentMenu);
        Run(0.1f);
    }

    static RequestsManager Requests { get { return RequestsManager.Instance; } }

    [Fact]
    public void NewStudentChecksTheNameRegistersLogsInAndHasTheWelcomeCoins()
    {
        string name = "tomas" + Guid.NewGuid().ToString("N").Substring(0, 6);
        // CheckUsername and SaveStudent take no arguments, so the name and password are set on
        // PlayerData first.
        PlayerData.Instance.data.user_name = name;
        PlayerData.Instance.data.password = "4321";
        Requests.CheckUsername();
        Backend.Await();
        Assert.True(Requests.isAvailable);

        Requests.SaveStudent();
        Backend.Await();
        // The welcome gift is a request of its own, which the registration starts before it ends.
        for (int i = 0; i < 50; i++) { System.Threading.Thread.Sleep(10); Engine.Step(0.02f); }
        Requests.isAvailable = false;
        // Once registered, the same name must be reported as taken.
        Requests.CheckUsername();
        Backend.Await();
        Assert.False(Requests.isAvailable);

        // The login fills PlayerData: a student kind, a positive id, and the 600 coins of the
        // welcome gift that the loop above waited for.
        Requests.StudentLogin(name, "4321", "4A7K2Q");
        Backend.Await();
        Assert.True(Requests.success);
        Assert.Equal(name, PlayerData.Instance.data.user_name);
        Assert.Equal(UserKind.STUDENT, PlayerData.Instance.data.kind);
        Assert.True(PlayerData.Instance.data.id > 0);
        Assert.Equal(600, PlayerData.Instance.data.coins);
    }

    [Fact]
    public void WrongClassCodeRefusesTheLoginWithItsDialog()
    {
        string logged = null;
        Application.LogCallback log = (text, trace, type) => { if (text.StartsWith("Dialog")) logged = text; };
        Application.logMessageReceived += log;
        // ZZZZZZ is not a known class code, so the login is refused with dialog 206.
        Requests.StudentLogin("lucia", "1234", "ZZZZZZ");
        Backend.Await();
        Application.logMessageReceived -= log;
        Assert.False(Requests.success);
        Assert.StartsWith("Dialog 206", logged);
    }

    [Fact]
    public void AnErrorPageForTheLoginEndsItWithItsDialog()
    {
        string logged = null;
        Application.LogCallback log = (text, trace, type) => { if (text.StartsWith("Dialog")) logged = text; };
        Application.logMessageReceived += log;
        // With an error page instead of a normal reply, the login fails with dialog 902, just as
        // the teacher's save does.
        Backend.ErrorPage();
        Requests.StudentLogin("lucia", "1234", "4A7K2Q");
        Backend.Await();
        Application.logMessageReceived -= log;
        Assert.False(Requests.success);
        Assert.StartsWith("Dialog 902", logged);
    }

    [Fact]
    public void TeacherLogsInAndGetsTheirGroups()
    {
        Group[] groups = null;
        // The handler is attached to onTeacherLoginSuccededHandler, accessed through the class,
        // and removed after the wait. It receives the teacher's groups, here a single group with
        // code 4A7K2Q.
        ConnectionDelegate.VoidGroupsTemplate handler = g => groups = g;
        ConnectionDelegate.onTeacherLoginSuccededHandler += handler;
        Requests.TeacherLogin("maestra@escuela.test", "maestra123");
        Backend.Await();
        ConnectionDelegate.onTeacherLoginSuccededHandler -= handler;
        Assert.Equal("Ana López", PlayerData.Instance.data.name);
        Assert.Equal("4A7K2Q", Assert.Single(groups).code);
    }
}
