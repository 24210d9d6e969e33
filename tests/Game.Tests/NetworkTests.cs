using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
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
        for (int i = 0; i < 100 && heard == null; i++)
        {
            Thread.Sleep(20);
            Engine.Step(0.02f);
        }
        Assert.Equal("127.0.0.1 {\"code\":\"4A7K2Q\"}", heard);
    }
}

/// <summary>A class session over the LAN: the teacher's host in this process, a student's host in another.</summary>
[Collection("Backend")]
public class LanSessionTests : EngineTest
{
    readonly Process student;
    readonly StringBuilder output = new StringBuilder();

    public LanSessionTests(Backend backend)
    {
        string name = "lucia" + Guid.NewGuid().ToString("N").Substring(0, 6);
        using (var http = new HttpClient())
            http.PostAsync(Environment.GetEnvironmentVariable("GAME_API_URL") + "student/0",
                new FormUrlEncodedContent(new Dictionary<string, string> { ["user_name"] = name, ["password"] = "1234" })).Wait();

        Scenes.RegisterAll();
        Engine.LoadScene(Scenes.TeacherMenu);
        Run(1f);
        Commands.Execute("type Canvas/Login/Email maestra@escuela.test");
        Commands.Execute("type Canvas/Login/Password maestra123");
        Commands.Execute("click Canvas/Login/Enter");
        Backend.Await();
        Run(1f);
        Commands.Execute("click Canvas/Groups/Continue");
        Run(1f);
        Commands.Execute("click Canvas/Lessons/Titles/MAT-3-NUM-01/Choose");
        Commands.Execute("click Canvas/Lessons/Continue");
        Run(1f);
        Commands.Execute("click Canvas/Level/Start");
        Run(1f);

        student = Process.Start(new ProcessStartInfo("dotnet")
        {
            ArgumentList = { Path.Combine(AppContext.BaseDirectory, "host.dll"), Scenes.StudentMenu },
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            Environment = { ["GAME_DATA_DIR"] = dataDir + "-student" }
        });
        student.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
        student.BeginOutputReadLine();
        Tell("wait 1\ntype Canvas/Login/User " + name + "\ntype Canvas/Login/Password 1234\ntype Canvas/Login/Code 4A7K2Q\nclick Canvas/Login/Enter");
    }

    void Tell(string commands)
    {
        student.StandardInput.WriteLine(commands);
        student.StandardInput.Flush();
    }

    /// <summary>Runs the teacher's frames in real time until the condition holds (or 30 seconds pass).</summary>
    static bool Until(Func<bool> condition)
    {
        for (int i = 0; i < 1500 && !condition(); i++)
        {
            Thread.Sleep(20);
            Engine.Step(0.02f);
        }
        return condition();
    }

    bool StudentPrinted(string text)
    {
        lock (output) return output.ToString().Contains(text);
    }

    [Fact]
    public void StudentJoinsATeamAndThePadFollowsTheTeachersGame()
    {
        Assert.True(Until(() => GameManager.Instance.playersList.Count == 1));
        Dorreria.PlayerController player = GameManager.Instance.playersList[0];
        Assert.StartsWith("lucia", player.data.user_name);
        Assert.Contains(GameManager.Instance.teamsList, team => team.playersList.Contains(player) && team.alias == player.team);

        Commands.Execute("click Canvas/Lobby/Start");
        Assert.True(Until(() => GameManager.Instance.state == GameState.Intro));
        Run(0.5f);
        Tell("show");
        Assert.True(Until(() => StudentPrinted("Pad/Intro/Text")));

        Assert.True(Until(() => GameManager.Instance.state == GameState.Start));
        Assert.True(Until(() =>
        {
            lock (output) output.Clear();
            Tell("show");
            Thread.Sleep(200);
            return StudentPrinted("Pad/Pads/");
        }));
        Thread.Sleep(500);
        lock (output) output.Clear();
        Tell("show");
        Assert.True(Until(() => StudentPrinted("Pad/Pads/")));
        Assert.False(StudentPrinted("Pad/Countdown"));
    }

    public override void Dispose()
    {
        student.Kill(true);
        student.Dispose();
        base.Dispose();
    }
}
