/*
 * Walks through the student menu's registration panels and its offline queue against the backend.
 * Do runs UI commands that must be accepted, with half a second of frames after each. Request is
 * for commands that send a web request: it waits for the answer and then keeps stepping frames so
 * that follow-up requests go out too. ApiDown points the request manager at a closed port so that
 * calls fail and are queued in PlayerPrefs. Restart reloads the menu so that the queue is
 * replayed, and waits until it is empty.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Host;
using Host.Scenes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The student's registration panels and the offline queue in the student menu, against the backend stand-in.</summary>
[Collection("Backend")]
public class RegistrationTests : EngineTest
{
    /// <summary>
    /// A fresh suffix keeps each test's account name unused.
    /// </summary>
    readonly string name = "sofia" + Guid.NewGuid().ToString("N").Substring(0, 6);

    public RegistrationTests(Backend backend)
    {
        Scenes.RegisterAll();
        Engine.LoadScene(Scenes.StudentMenu);
        Run(0.5f);
    }

    static void Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            Assert.Matches("^(clicked|typed)", Commands.Execute(command));
            Run(0.5f);
        }
    }

    /// <summary>A command that sends a web request: frames run until it is answered, and on for the requests it starts.</summary>
    static void Request(string command)
    {
        Assert.Matches("^clicked", Commands.Execute(command));
        Backend.Await();
        // 50 rounds of a 10 ms sleep and a 20 ms step give the requests started by the answer time
        // to go out.
        for (int i = 0; i < 50; i++)
        {
            Thread.Sleep(10);
            Engine.Step(0.02f);
        }
    }

    static bool Shown(string path) { return Commands.Find(path).activeInHierarchy; }

    static string TextOf(string path) { return Commands.Find(path).GetComponent<Text>().text; }

    static string InputOf(string path) { return Commands.Find(path).GetComponent<InputField>().text; }

    static bool CanPress(string path) { return Commands.Find(path).GetComponent<Button>().interactable; }

    /// <summary>The panels from the login's Register button to the parent e-mail, with the name free and the keys 0, 3, 1, 4.</summary>
    void RegisterUpToTheParentEmail()
    {
        // Keys 0, 3, 1 and 4 pressed in that order give the password 0314 that the later logins
        // use.
        Do("click Canvas/Login/Register", "type Canvas/User/User " + name);
        Request("click Canvas/User/Continue");
        Do("type Canvas/Name/Name Sofia", "type Canvas/Name/Lastname Ruiz", "click Canvas/Name/Continue",
            "type Canvas/Email/Email sofia@correo.test", "click Canvas/Email/Continue",
            "click Canvas/Password/Keys/Key 0", "click Canvas/Password/Keys/Key 3", "click Canvas/Password/Keys/Key 1",
            "click Canvas/Password/Keys/Key 4", "click Canvas/Password/Continue");
    }

    static void LogsIn(string user, string password)
    {
        RequestsManager.Instance.StudentLogin(user, password, "4A7K2Q");
        Backend.Await();
        Assert.True(RequestsManager.Instance.success);
    }

    [Fact]
    public void RegistrationEndsInAStudentWithTheWelcomeCoinsThatALaterSaveUpdates()
    {
        RegisterUpToTheParentEmail();
        Request("click Canvas/Password/Parent Email/No Email");
        // Choosing no parent e-mail ends the registration and shows the saved modal.
        Assert.True(Shown("Canvas/Saved Modal/Window") && Shown("Canvas/Saved Modal/Gel/Class"));
        // The welcome gift is a request of its own, which may still be on its way when the save ends.
        for (int i = 0; i < 500 && !RequestsManager.Instance.success; i++)
        {
            Thread.Sleep(10);
            Engine.Step(0.02f);
        }
        int id = PlayerData.Instance.data.id;
        // A positive id shows that the server created the student.
        Assert.True(id > 0);
        Assert.Equal("¡Te registraste! Ahora inicia sesión.", TextOf("Canvas/Dialog/Message"));
        Do("click Canvas/Dialog/Close");
        Assert.True(Shown("Canvas/Login") && !Shown("Canvas/Password"));

        // The avatar value is saved and must come back unchanged at the next login.
        PlayerData.Instance.data.avatarSkin = "/59/AV2EGgESW1sB";
        RequestsManager.Instance.SaveStudent();
        Backend.Await();
        Assert.True(RequestsManager.Instance.success);

        LogsIn(name, "0314");
        Assert.Equal(id, PlayerData.Instance.data.id);
        // The login shows the 600 welcome coins, so the later save left them as they were.
        Assert.Equal(600, PlayerData.Instance.data.coins);
        Assert.Equal("/59/AV2EGgESW1sB", PlayerData.Instance.data.avatarSkin);
    }

    [Fact]
    public void TakenNameIsClearedAndTheRegistrationStaysOnIt()
    {
        Backend.Register(name);
        Do("click Canvas/Login/Register", "type Canvas/User/User " + name);
        Request("click Canvas/User/Continue");
        // A taken name is cleared from the field and Continue is disabled, so the user panel stays
        // up.
        Assert.Equal("", InputOf("Canvas/User/User"));
        Assert.False(CanPress("Canvas/User/Continue"));
        Assert.True(Shown("Canvas/User") && !Shown("Canvas/Name"));
    }

    [Fact]
    public void BadWordsInTheNameOrSurnameAreRefusedWithTheirDialog()
    {
        // A valid name is typed and then replaced with one that holds a forbidden word, which the
        // field rejects.
        Do("click Canvas/Login/Register", "type Canvas/User/User " + name, "type Canvas/User/User sofiaidiota");
        Assert.Equal("", InputOf("Canvas/User/User"));
        Assert.False(CanPress("Canvas/User/Continue"));
        Assert.Equal("Ese texto no está permitido.", TextOf("Canvas/Dialog/Message"));

        Do("click Canvas/Dialog/Accept", "type Canvas/User/User " + name);
        Request("click Canvas/User/Continue");
        Do("type Canvas/Name/Name Sofia", "type Canvas/Name/Lastname Mierda");
        Assert.Equal("", InputOf("Canvas/Name/Lastname"));
        Assert.False(CanPress("Canvas/Name/Continue"));
        Assert.True(Shown("Canvas/Dialog"));
    }

    [Fact]
    public void RefusedLoginAndSaveShowTheirModals()
    {
        Backend.Register(name);
        Do("type Canvas/Login/User " + name, "type Canvas/Login/Password 9999", "type Canvas/Login/Code 4A7K2Q");
        Request("click Canvas/Login/Enter");
        Assert.Equal("Contraseña errónea", TextOf("Canvas/Error Modal/Window/Message"));
        Do("click Canvas/Error Modal/Window/Close");
        Assert.False(Shown("Canvas/Error Modal/Window"));

        // With id 0 and a user name that is already registered, the save is refused with the
        // duplicate-name message.
        PlayerData.Instance.data.id = 0;
        PlayerData.Instance.data.user_name = name;
        RequestsManager.Instance.SaveStudent();
        Backend.Await();
        Assert.Equal("Nombre de usuario duplicado", TextOf("Canvas/Error Modal/Window/Message"));
    }

    /// <summary>Points the web API's calls at a closed port of this machine.</summary>
    static void ApiDown()
    {
        // Port 0 lets the system choose a free port, and stopping the listener straight away
        // leaves that port closed, so connections to it are refused.
        var closed = new TcpListener(IPAddress.Loopback, 0);
        closed.Start();
        RequestsManager.Instance.hostname = "http://127.0.0.1:" + ((IPEndPoint)closed.LocalEndpoint).Port + "/public/";
        closed.Stop();
    }

    /// <summary>Starts the student menu again, with the web API back, and runs frames until the queue is sent.</summary>
    static void Restart()
    {
        // The engine is reset and the menu loaded again, so the replay starts the way a new launch
        // would.
        Engine.Reset();
        Engine.LoadScene(Scenes.StudentMenu);
        Run(0.02f);
        // Up to 500 rounds of a 10 ms sleep, stopping once the queue is empty and no request is in
        // flight.
        for (int i = 0; i < 500 && (QueueManager.Instance.calls.Count > 0 || RequestsManager.Instance.busy); i++)
        {
            Thread.Sleep(10);
            Engine.Step(0.02f);
        }
        Assert.Empty(QueueManager.Instance.calls);
    }

    [Fact]
    public void SaveAndCoinsQueuedWhileTheApiIsDownAreReplayedAfterARestart()
    {
        RegisterUpToTheParentEmail();
        ApiDown();
        Request("click Canvas/Password/Parent Email/No Email");
        // The failed save is kept in the queue under a path with id 0, and the user still sees the
        // registration message.
        Assert.Contains("student/0", PlayerPrefs.GetString("offlineCalls"));
        Assert.Equal("¡Te registraste! Ahora inicia sesión.", TextOf("Canvas/Dialog/Message"));

        Restart();
        Assert.DoesNotContain("student/0", PlayerPrefs.GetString("offlineCalls"));
        LogsIn(name, "0314");

        ApiDown();
        RequestsManager.Instance.AddCoins(10, "Game Bonus");
        Backend.Await();
        Assert.Contains("student/coins", PlayerPrefs.GetString("offlineCalls"));
        Restart();
        LogsIn(name, "0314");
        // The 10 coins added while the API was down reach the server once the queue is replayed.
        Assert.Equal(10, PlayerData.Instance.data.coins);
    }

    [Fact]
    public void ProgressQueuedWhileTheApiIsDownIsReplayedWithItsAnswersAfterARestart()
    {
        ApiDown();
        // Progress for the class code with one answer worth a loot of 7, sent while the API is
        // down.
        RequestsManager.Instance.SaveProgress("4A7K2Q", "{\"key\":\"" + name + "\",\"answers\":[{\"loot\":7}]}");
        Backend.Await();
        Restart();
        Leaderboard board = null;
        ConnectionDelegate.VoidLeaderboardTemplate handler = b => board = b;
        ConnectionDelegate.onGroupLeaderboardByContentSuccededHandler += handler;
        RequestsManager.Instance.GroupLeaderboardByContent("4A7K2Q", name);
        Backend.Await();
        ConnectionDelegate.onGroupLeaderboardByContentSuccededHandler -= handler;
        // The replayed progress counts: the group leaderboard for this key has exactly one result,
        // worth 7 points.
        Assert.Equal(7, Assert.Single(board.results).points);
    }
}
