using System;
using System.Linq;
using System.Net.Http;
using Dorreria.Games.Pad;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The pad around the race: game over, the closet and the loot chest, for a student logged in on the web API stand-in.</summary>
[Collection("Backend")]
public class PadSessionTests : PadTest
{
    readonly string name = "lucia" + Guid.NewGuid().ToString("N").Substring(0, 6);

    public PadSessionTests(Backend backend)
    {
        Http("student/0", "password=1234");
        RequestsManager.Instance.StudentLogin(name, "1234", "4A7K2Q");
        Backend.Await();
    }

    /// <summary>The web API's answer to a request for this student.</summary>
    string Http(string request, string fields)
    {
        var form = fields.Split('&').Select(f => f.Split('=')).ToDictionary(f => f[0], f => f[1]);
        form["user_name"] = name;
        using (var http = new HttpClient())
            return http.PostAsync(Environment.GetEnvironmentVariable("GAME_API_URL") + request, new FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result;
    }

    static string AnswerPath(string answer)
    {
        return Commands.PathOf(Commands.Find("Pad/Pads/Multiple Choice(Clone)").GetComponentsInChildren<Text>(true).Single(t => t.text == answer).transform.parent.gameObject);
    }

    [Fact]
    public void AtGameOverNoPadStaysUpOrTakesAnswers()
    {
        Serve(e => e.mechanic == "MultipleChoice");
        Serve(e => e.id == "MAT-3-NUM-01-E04");
        Serve(e => e.mechanic == "MultipleChoice");
        Run(0.5f);
        PadManager.Instance.GameFinished("");
        Run(0.5f);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<AnswerPanel>());
        Assert.EndsWith("can't be pressed now", Commands.Execute("click " + AnswerPath(PadManager.Instance.currentExercise.answer[0])));
    }
}
