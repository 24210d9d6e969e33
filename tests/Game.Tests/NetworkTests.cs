/*
 * Runs network sessions between hosts. One test runs LAN discovery between two components in this
 * process. The class session tests run the teacher's host here and start each student as a
 * separate host process, driven through its standard input. Until advances the teacher's frames in
 * real time, sleeping between steps so that sockets and the other processes can make progress.
 * Student output is gathered into one shared buffer that Printed and Shows search. Environment
 * variables choose the network mode and the matchmaker folder, and Dispose clears them and kills
 * every student process.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Host;
using Host.Scenes;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

public class DiscoveryTests : EngineTest
{
    [Fact]
    public void PlayerDiscoveryHearsTheServersBroadcastAndAddress()
    {
        string heard = null;
        var client = new GameObject("Listener").AddComponent<PlayerDiscovery>();
        client.onServerDetected += (address, data) => heard = address + " " + data;
        client.StartAsClient();
        var server = new GameObject("Session").AddComponent<NetworkDiscovery>();
        server.broadcastData = "{\"code\":\"4A7K2Q\"}";
        server.StartAsServer();
        // Up to 100 rounds of a 20 ms sleep plus a 20 ms engine step, about two seconds in all,
        // stopping as soon as a broadcast is heard.
        for (int i = 0; i < 100 && heard == null; i++)
        {
            Thread.Sleep(20);
            Engine.Step(0.02f);
        }
        // Both ends run in this process, so the listener reports the loopback address, followed by
        // the broadcast data unchanged.
        Assert.Equal("127.0.0.1 {\"code\":\"4A7K2Q\"}", heard);
    }
}

/// <summary>
/// A class session with the teacher's host in this process and students' hosts in others, each test opening its own: a
/// student joining and following the game, the level, the class code as the student types it, leaving and ending the
/// session, the online (matchmaker) mode.
/// </summary>
[Collection("Backend")]
public class ClassSessionTests : EngineTest
{
    /// <summary>
    /// Every student process this instance starts; Dispose kills each one with its child processes
    /// so none outlives the test.
    /// </summary>
    readonly List<Process> students = new List<Process>();
    /// <summary>
    /// Output from all student processes, appended on reader threads, so every read and write goes
    /// through a lock on it.
    /// </summary>
    readonly StringBuilder output = new StringBuilder();

    public ClassSessionTests(Backend backend)
    {
        // Gives the matchmaker a folder next to this test's data folder.
        Environment.SetEnvironmentVariable("MATCHMAKER_DIR", dataDir + "-matches");
        Scenes.RegisterAll();
    }

    /// <summary>The teacher logs in and opens the session of MAT-3-NUM-01, after the given commands on the level panel.</summary>
    static void Teacher(params string[] levelCommands)
    {
        Engine.LoadScene(Scenes.TeacherMenu);
        Run(1f);
        Commands.Execute("type Canvas/Login/Email maestra@escuela.test");
        Commands.Execute("type Canvas/Login/Password maestra123");
        Commands.Execute("click Canvas/Login/Enter");
        // Login sends a web request, so the test waits for the backend's answer before running the
        // frames that lead to the groups panel.
        Backend.Await();
        Run(1f);
        Commands.Execute("click Canvas/Groups/Continue");
        Run(1f);
        Commands.Execute("click Canvas/Lessons/Titles/MAT-3-NUM-01/Choose");
        Commands.Execute("click Canvas/Lessons/Continue");
        Run(1f);
        // Level commands run after the lesson is chosen and before Start, so they configure the
        // session that Start opens.
        foreach (string command in levelCommands) Commands.Execute(command);
        Commands.Execute("click Canvas/Level/Start");
        Run(1f);
    }

    /// <summary>A student's host (of that app version) that logs in with the account and the class code; returns its input.</summary>
    StreamWriter Student(string name, string code, string version = null)
    {
        Backend.Register(name);
        // Starts host.dll from the test output folder with the student menu scene, a data folder
        // of its own per name and either the given version or this app's. The child inherits the
        // rest of this process's environment.
        var student = Process.Start(new ProcessStartInfo("dotnet")
        {
            ArgumentList = { Path.Combine(AppContext.BaseDirectory, "host.dll"), Scenes.StudentMenu },
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            Environment = { ["GAME_DATA_DIR"] = dataDir + "-" + name, ["GAME_VERSION"] = version ?? Application.version }
        });
        students.Add(student);
        student.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
        student.BeginOutputReadLine();
        student.StandardInput.AutoFlush = true;
        // The script waits one second for the menu and then fills in user, password 1234 and class
        // code before entering; AutoFlush sends it at once.
        student.StandardInput.WriteLine("wait 1\ntype Canvas/Login/User " + name + "\ntype Canvas/Login/Password 1234\ntype Canvas/Login/Code " + code + "\nclick Canvas/Login/Enter");
        return student.StandardInput;
    }

    /// <summary>
    /// Six hex characters from a fresh GUID keep student names unique among the accounts the tests
    /// register.
    /// </summary>
    static string NewName() { return "pedro" + Guid.NewGuid().ToString("N").Substring(0, 6); }

    /// <summary>Runs the teacher's frames in real time until the condition holds (or 30 seconds pass).</summary>
    static bool Until(Func<bool> condition)
    {
        // 1500 rounds of a 20 ms sleep and a 20 ms step; the condition is checked once more after
        // the loop, so the result reflects the final state.
        for (int i = 0; i < 1500 && !condition(); i++)
        {
            Thread.Sleep(20);
            Engine.Step(0.02f);
        }
        return condition();
    }

    bool Printed(string text)
    {
        lock (output) return output.ToString().Contains(text);
    }

    /// <summary>Asks the student's host to show its screen until it prints the text.</summary>
    bool Shows(StreamWriter student, string text)
    {
        // Each round asks again for the screen and gives the student 200 ms to print it, since the
        // screen may change between requests.
        return Until(() =>
        {
            student.WriteLine("show");
            Thread.Sleep(200);
            return Printed(text);
        });
    }

    [Fact]
    public void StudentJoinsATeamAndThePadFollowsTheTeachersGameToItsEnd()
    {
        // A 15-second race lets the timer end the game within the waiting limit of Until.
        Assets.Race.duration = 15;
        Teacher();
        // The class code typed in lower case joins the session too.
        StreamWriter student = Student(NewName(), "4a7k2q");
        Assert.True(Until(() => GameManager.Instance.playersList.Count == 1));
        Dorreria.PlayerController player = GameManager.Instance.playersList[0];
        Assert.StartsWith("pedro", player.data.user_name);
        Assert.Contains(GameManager.Instance.teamsList, team => team.playersList.Contains(player) && team.alias == player.team);

        Commands.Execute("click Canvas/Lobby/Start");
        Assert.True(Until(() => GameManager.Instance.state == GameState.Intro));
        Run(0.5f);
        Assert.True(Shows(student, "Pad/Intro/Text"));
        Assert.True(Until(() => GameManager.Instance.state == GameState.Start));
        Assert.True(Shows(student, "Pad/Pads/"));
        // Clearing the output after a pause and asking again checks that the pads stay up and that
        // no countdown is shown after the start.
        Thread.Sleep(500);
        lock (output) output.Clear();
        Assert.True(Shows(student, "Pad/Pads/"));
        Assert.False(Printed("Pad/Countdown"));

        // The timer ends the race: from the game over on, the pad waits for the result with no exercise up.
        Assert.True(Until(() => GameManager.Instance.state == GameState.GameOver));
        Assert.True(Shows(student, "Pad/Waiting"));
        lock (output) output.Clear();
        Assert.True(Shows(student, "Pad/Waiting"));
        Assert.False(Printed("Pad/Pads/"));
    }

    [Fact]
    public void AStudentPassesOverAnotherClasssBroadcastAndJoinsItsOwn()
    {
        // A session from another class with a different code but the same game name, broadcasting
        // before the teacher's session exists.
        var other = new GameObject("Other Class").AddComponent<NetworkDiscovery>();
        other.broadcastData = "{\"code\":\"9Z9Z9Z\",\"gameName\":\"" + Assets.Race.gameName + "\"}";
        other.StartAsServer();
        Student(NewName(), "4A7K2Q");
        // With no matching session yet, the student reports that the game was not found, and it
        // joins once the teacher opens one.
        Assert.True(Until(() => Printed("The Game was not found.")));
        Teacher();
        Assert.True(Until(() => GameManager.Instance.playersList.Count == 1));
    }

    [Fact]
    public void TheLevelSetOnTheSliderReachesThePad()
    {
        Teacher("slide Canvas/Level/Slider 2");
        Assert.Equal(2, GameManager.Instance.levelSelected);
        Student(NewName(), "4A7K2Q");
        Assert.True(Until(() => Printed("Nivel Seleccionado: 2")));
    }

    [Fact]
    public void TheTeacherDeletesEveryTeamOfTheLobbyBeforeAnyStudentJoins()
    {
        Teacher();
        // Deletes the team items under the Azul and Rojo columns, one after the other.
        Commands.Execute("click Canvas/Lobby/Azul/Team Item(Clone)/Delete");
        Run(0.5f);
        Commands.Execute("click Canvas/Lobby/Rojo/Team Item(Clone)/Delete");
        Run(0.5f);
        Assert.Empty(GameManager.Instance.teamsList);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<Dorreria.Games.Manager.TeamItem>());
    }

    [Theory]
    [InlineData("LAN")]
    [InlineData("Internet")]
    public void TheTeachersReturnEndsTheSessionAndSendsThePadsBackToTheMenuWithTheCause(string mode)
    {
        // Hosts started after this point read the mode, the student processes included, since they
        // inherit this environment.
        Environment.SetEnvironmentVariable("GAME_NETWORK_MODE", mode);
        Teacher();
        StreamWriter student = Student(NewName(), "4A7K2Q");
        Assert.True(Until(() => GameManager.Instance.playersList.Count == 1));
        Commands.Execute("click Canvas/Lobby/Start");
        Assert.True(Until(() => GameManager.Instance.state == GameState.Start));
        Commands.Execute("click Canvas/HUD/Pause");
        Commands.Execute("click Canvas/Pause/Window/End");
        // Ending from pause leads through the Winner, Podium and MVP panels to the loot screen;
        // the waits give each step time to appear.
        Run(6f);
        foreach (string panel in new[] { "Winner", "Podium", "MVP" }) Commands.Execute("click Canvas/" + panel + "/Next");
        Run(22f);
        Assert.Equal("clicked Canvas/Loot/Buttons/Return", Commands.Execute("click Canvas/Loot/Buttons/Return"));
        Run(0.1f);
        Assert.Contains("Canvas/Login/Email", Commands.Execute("show"));
        // The student's pad shows why the game ended and then returns to its login with the code
        // field emptied.
        Assert.True(Shows(student, "Pad/Return/Text  \"El profesor terminó la partida.\""));
        Assert.True(Shows(student, "Canvas/Login/Code  [input \"\"]"));
        // Opening a new session afterwards starts the network server again.
        Teacher();
        Assert.True(Until(() => NetworkServer.active));
    }

    [Fact]
    public void WhenEveryoneLeavesTheRaceTheScreenSaysSoTimeStopsAndAStudentBackRejoinsTheTeam()
    {
        Teacher();
        string name = NewName();
        StreamWriter student = Student(name, "4A7K2Q");
        Assert.True(Until(() => GameManager.Instance.playersList.Count == 1));
        string team = GameManager.Instance.playersList[0].team;
        Commands.Execute("click Canvas/Lobby/Start");
        Assert.True(Until(() => GameManager.Instance.state == GameState.Start));
        student.WriteLine("quit");
        Assert.True(Until(() => GameManager.Instance.playersList.Count == 0));
        Assert.Contains("Canvas/No Players/Message/Text  \"No hay jugadores conectados\"", Commands.Execute("show"));
        // With no players left the race is paused by a time scale of zero until Continue is
        // clicked.
        Assert.Equal(0, Time.timeScale);

        Student(name, "4A7K2Q");
        Assert.True(Until(() => GameManager.Instance.playersList.Count == 1));
        // The returning student, logging in under the same name, is put back in the team it had
        // before.
        Assert.Equal(team, GameManager.Instance.playersList[0].team);
        Commands.Execute("click Canvas/No Players/Message/Continue");
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void OnlineAStudentJoinsThroughTheMatchmakerAndAnOlderAppIsToldToUpdate()
    {
        Environment.SetEnvironmentVariable("GAME_NETWORK_MODE", "Internet");
        // Another game's match, listed first, is passed over by the teacher and the student.
        new GameObject("Other Game").AddComponent<UnityEngine.Networking.Match.NetworkMatch>().CreateMatch("Partida de ajedrez", 4, true, "", "", "", 0, 0, (s, e, i) => { });
        Run(0.1f);
        Teacher();
        Student(NewName(), "4A7K2Q");
        Assert.True(Until(() => GameManager.Instance.playersList.Count == 1));
        // A second student started with a different version string; the test waits for the dialog
        // that its host prints.
        Student(NewName(), "4A7K2Q", "1.181001");
        Assert.True(Until(() => Printed("Dialog 804")));
    }

    public override void Dispose()
    {
        // Clearing the variables keeps the mode and the matchmaker folder from reaching later
        // tests in the same process.
        Environment.SetEnvironmentVariable("GAME_NETWORK_MODE", null);
        Environment.SetEnvironmentVariable("MATCHMAKER_DIR", null);
        foreach (Process student in students)
        {
            student.Kill(true);
            student.Dispose();
        }
        base.Dispose();
    }
}
