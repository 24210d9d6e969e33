/*
 * Exercises the student pad outside the race: game over, the closet shop and the loot chest. Each
 * test registers a fresh student name and logs it in with the class code before it runs. Http
 * posts a form to the web API named by GAME_API_URL to read back what the server stored. State
 * forces the pad canvas into a game state, and AnswerPath finds a multiple-choice button from its
 * answer text.
 */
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
    /// <summary>
    /// A fresh suffix per test instance keeps this name unused by the other tests that share the
    /// backend.
    /// </summary>
    readonly string name = "lucia" + Guid.NewGuid().ToString("N").Substring(0, 6);

    public PadSessionTests(Backend backend)
    {
        Backend.Register(name);
        RequestsManager.Instance.StudentLogin(name, "1234", "4A7K2Q");
        Backend.Await();
    }

    /// <summary>The web API's answer to a request for this student.</summary>
    string Http(string request, string fields)
    {
        // Fields arrive as key=value pairs joined by &, so no value may contain & or =; the user
        // name is always added or overwritten.
        var form = fields.Split('&').Select(f => f.Split('=')).ToDictionary(f => f[0], f => f[1]);
        form["user_name"] = name;
        using (var http = new HttpClient())
            return http.PostAsync(Environment.GetEnvironmentVariable("GAME_API_URL") + request, new FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result;
    }

    static void State(GameState state)
    {
        UnityEngine.Object.FindObjectOfType<PadCanvas>().SimulateChangeState(state);
        Run(0.5f);
    }

    static bool Active(string path) { return Commands.Find(path).activeInHierarchy; }

    static string AnswerPath(string answer)
    {
        // Inactive children are searched too, so the button is found while the pad hides it;
        // Single fails unless exactly one label shows the answer.
        return Commands.PathOf(Commands.Find("Pad/Pads/Multiple Choice(Clone)").GetComponentsInChildren<Text>(true).Single(t => t.text == answer).transform.parent.gameObject);
    }

    [Fact]
    public void AtGameOverNoPadStaysUpOrTakesAnswers()
    {
        Serve(e => e.mechanic == "MultipleChoice");
        Serve(e => e.id == "MAT-3-NUM-01-E04");
        Serve(e => e.mechanic == "MultipleChoice");
        Run(0.5f);
        // Game over arrives while exercises are still served; afterwards no answer panel remains
        // and the earlier answer button refuses the click.
        PadManager.Instance.GameFinished("");
        Run(0.5f);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<AnswerPanel>());
        Assert.EndsWith("can't be pressed now", Commands.Execute("click " + AnswerPath(PadManager.Instance.currentExercise.answer[0])));
    }

    [Fact]
    public void TheClosetEquipsAFreeItemBuysOneTheCoinsCoverAndMarksOneTheyDont()
    {
        // The coins are added on the server and in the local shop alike, so both hold 60.
        RequestsManager.Instance.AddCoins(60, "Test");
        ShopManager.Instance.ModifyCurrency(60);
        Backend.Await();
        State(GameState.Lobby);
        Commands.Execute("click Pad/Lobby/Closet");
        Run(0.5f);
        Assert.Equal(3, Commands.Find("Pad/Closet/Items").transform.childCount);
        // With 60 coins, item 0's price is shown in black as affordable and item 2's in red as too
        // expensive.
        Assert.Equal(Color.black, Commands.Find("Pad/Closet/Items/Item 0/Locked/Price").GetComponent<Text>().color);
        Assert.Equal(Color.red, Commands.Find("Pad/Closet/Items/Item 2/Locked/Price").GetComponent<Text>().color);

        Commands.Execute("click Pad/Closet/Items/Item 0");
        Backend.Await();
        Assert.True(Active("Pad/Closet/Items/Item 0/Equipped"));
        // Buying item 0 leaves 10 of the 60 coins, and the server's login answer shows the same
        // coins and the equipped feature.
        Assert.Equal("10", Text("Pad/Lobby/Coins"));
        string login = Http("student/in", "password=1234&group_code=4A7K2Q");
        Assert.Contains("{\"feature_index\":0,\"variation_index\":0}", login);
        Assert.Contains("\"coins\":10,", login);
        Commands.Execute("click Pad/Closet/Items/Item 1");
        Assert.True(Active("Pad/Closet/Items/Item 1/Equipped"));
        Commands.Execute("click Pad/Closet/Items/Item 2");
        Assert.False(Active("Pad/Closet/Items/Item 2/Equipped"));
        Commands.Execute("click Pad/Closet/Close");
        Run(0.5f);
        Assert.True(Active("Pad/Lobby"));
        Assert.False(Active("Pad/Closet"));
    }

    [Fact]
    public void TheCoinsLabelOfALeftPadTakesNoMoreCoins()
    {
        State(GameState.Lobby);
        Text coins = Commands.Find("Pad/Lobby/Coins").GetComponent<Text>();
        string shown = coins.text;
        // Loading the Game scene leaves the old label behind, and a later change to the currency
        // must not update it.
        Engine.LoadScene("Game");
        Run(0.1f);
        ShopManager.Instance.ModifyCurrency(60);
        Assert.Equal(shown, coins.text);
    }

    [Fact]
    public void TappingTheChestOpensItAndEachGemPickedIsWorthTenCoins()
    {
        Serve(e => e.mechanic == "MultipleChoice");
        Commands.Execute("click " + AnswerPath(PadManager.Instance.currentExercise.answer[0]));
        Run(0.5f);
        // Each gem is worth ten coins, so the bonus earned by the answer fixes how many gems can
        // be picked.
        int gems = PadManager.Instance.bonus / 10;
        State(GameState.Loot);
        Backend.Await();
        // Three taps open the chest, and the 2.5 seconds after them let the gems come out.
        for (int i = 0; i < 3; i++)
        {
            Commands.Execute("tap Loot Scene/Chest");
            Run(0.2f);
        }
        Run(2.5f);
        for (int i = 0; i < gems; i++)
        {
            Commands.Execute("tap Pad/Loot/Gem");
            Run(0.2f);
        }
        Assert.Equal((gems * 10).ToString(), Text("Pad/Loot/Gems"));
        Backend.Await();
        Assert.Contains("\"coins\":" + gems * 10 + ",", Http("student/in", "password=1234&group_code=4A7K2Q"));
    }
}
