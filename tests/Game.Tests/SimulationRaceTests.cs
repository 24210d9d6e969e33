using System.Linq;
using Dorreria.Games.Manager;
using Dorreria.Race;
using Host;
using Host.Scenes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The teacher's race in simulation mode, from the simulation menu, as a user drives it through the host.</summary>
public class SimulationRaceTests : EngineTest
{
    public SimulationRaceTests()
    {
        Scenes.RegisterAll();
        Engine.LoadScene(SimulationMenuScene.Name);
        Run(0.5f);
        Commands.Execute("click MAT-3-NUM-01");
        Commands.Execute("click Start");
        Run(2f);
    }

    static bool Active(string path) { return Commands.Find(path).activeInHierarchy; }

    static string Text(string path) { return Commands.Find(path).GetComponent<Text>().text; }

    /// <summary>Presses each panel's Next button in turn.</summary>
    static void Next(params string[] panels)
    {
        foreach (string panel in panels)
        {
            Commands.Execute("click Canvas/" + panel + "/Next");
            Run(1f);
        }
    }

    /// <summary>The rows of the simulated players of a team, from which the teacher answers for them.</summary>
    static BotItem[] Team(string alias) { return Object.FindObjectsOfType<BotItem>().Where(b => b.player.team == alias).ToArray(); }

    static Ship Ship(string alias) { return Object.FindObjectsOfType<Ship>().Single(s => s.teamID == alias); }

    static void Answer(string alias, int answers, bool correct = true)
    {
        BotItem[] team = Team(alias);
        for (int i = 0; i < answers; i++)
            Commands.Execute("click " + Commands.PathOf(team[i % team.Length].gameObject) + (correct ? "/Right" : "/Wrong"));
    }

    static void StartRace()
    {
        Commands.Execute("click Canvas/Lobby/Start");
        Run(9f);
    }

    /// <summary>Team Azul sails three times, through the goal.</summary>
    static void AzulWins()
    {
        StartRace();
        for (int move = 0; move < 3; move++)
        {
            Answer("Azul", 5);
            Run(8f);
        }
    }

    [Fact]
    public void LobbySplitsTheSimulatedPlayersIntoTwoTeams()
    {
        Assert.True(Active("Canvas/Lobby"));
        Assert.Equal("2", Text("Canvas/Lobby/Azul Count"));
        Assert.Equal("2", Text("Canvas/Lobby/Rojo Count"));
        Assert.Equal(4, Object.FindObjectsOfType<BotItem>().Length);
        Assert.Equal(LessonsManager.GetLesson("MAT-3-NUM-01").title, Text("Canvas/Lobby/Lesson"));
    }

    [Fact]
    public void IntroAndCountdownLeadToTheRace()
    {
        Commands.Execute("click Canvas/Lobby/Start");
        Run(1f);
        Assert.Equal(GameState.Intro, GameManager.Instance.state);
        Assert.True(Active("Canvas/Intro"));
        Run(2f);
        Assert.Equal(GameState.Countdown, GameManager.Instance.state);
        Assert.True(Active("Canvas/Countdown"));
        Run(6f);
        Assert.Equal(GameState.Start, GameManager.Instance.state);
        Assert.True(Active("Canvas/HUD/Team Progress"));
        Assert.Equal(2, Object.FindObjectsOfType<Ship>().Length);
    }

    [Fact]
    public void RightAnswersFillTheTeamBarAndAFullBarSailsTheShip()
    {
        StartRace();
        Answer("Azul", 2, correct: false);
        Answer("Azul", 4);
        Run(5f);
        Assert.Equal(0.8f, Object.FindObjectsOfType<TeamBar>().Single(b => b.alias == "Azul").target, 3);
        Assert.Equal(0f, Ship("Azul").transform.localPosition.z);

        Answer("Azul", 1);
        Run(8f);
        Assert.Equal(20f, Ship("Azul").transform.localPosition.z, 3);
        Assert.Equal(0f, Ship("Rojo").transform.localPosition.z);
    }

    [Fact]
    public void PauseStopsTheClockAndContinueRestartsIt()
    {
        StartRace();
        Commands.Execute("click Canvas/HUD/Pause");
        Run(1f);
        Assert.Equal(GameState.Pause, GameManager.Instance.state);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Active("Canvas/Pause/Window"));

        Commands.Execute("click Canvas/Pause/Window/Continue");
        Run(1f);
        Assert.Equal(GameState.Continue, GameManager.Instance.state);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Active("Canvas/Pause/Window"));
    }

    [Fact]
    public void FirstShipThroughTheGoalWinsAndTheWinnerIsShown()
    {
        AzulWins();
        Assert.Equal(GameState.GameOver, GameManager.Instance.state);
        Assert.Equal("Azul", GameManager.Instance.winner.alias);
        Assert.True(Active("Canvas/Game Over"));
        Run(6f);
        Assert.True(Active("Canvas/Winner"));
        Assert.Equal("Azul", Text("Canvas/Winner/Team"));
    }

    [Fact]
    public void APadShowsVictoryOnlyWhenItsPlayersTeamWins()
    {
        // The pad of a Rojo player, loaded as a student's game loads it for its local player.
        GameManager.Instance.localPlayer = GameManager.Instance.playersList.First(p => p.team == "Rojo");
        Run(1f);
        GameManager.Instance.SetWinner("Rojo");
        GameManager.Instance.ChangeState(GameState.GameOver);
        Run(0.5f);
        Assert.True(Active("Pad/End/Victory"));
        GameManager.Instance.SetWinner("Azul");
        GameManager.Instance.ChangeState(GameState.GameOver);
        Run(0.5f);
        Assert.True(Active("Pad/End/Defeat"));
    }

    [Fact]
    public void WhenTimeRunsOutWithShipsLevelTheRaceIsATie()
    {
        Assets.Race.duration = 20;
        StartRace();
        Run(15f);
        Assert.Equal(GameState.Start, GameManager.Instance.state);
        Run(5f);
        Assert.Equal(GameState.GameOver, GameManager.Instance.state);
        Assert.Null(GameManager.Instance.winner);
        Run(6f);
        Assert.Equal("Empate", Text("Canvas/Winner/Team"));
    }

    [Fact]
    public void PodiumShowsThePlayersByRightAnswers()
    {
        AzulWins();
        Run(6f);
        Next("Winner");
        Assert.True(Active("Canvas/Podium"));
        Assert.Equal(new[] { "90", "60", "0", "0", "" }, Enumerable.Range(1, 5).Select(i => Text("Podium/Loot " + i)));
        Assert.Equal(4, Object.FindObjectOfType<PodiumManager>().GetAvatars().Count(a => a.gameObject.activeSelf));
    }

    [Fact]
    public void MvpShowsTheBestPlayersResults()
    {
        AzulWins();
        Run(6f);
        Next("Winner", "Podium");
        Assert.True(Active("Canvas/MVP"));
        Assert.Equal("9 correctas", Text("Canvas/MVP/Right"));
        Assert.Equal("90 gemas", Text("Canvas/MVP/Points"));
    }

    [Fact]
    public void LootCountdownStartsTheChestAndReturnLeadsToTheMenu()
    {
        AzulWins();
        Run(6f);
        Next("Winner", "Podium", "MVP");
        Assert.True(Active("Canvas/Loot/Number 3"));
        Run(4f);
        Assert.Equal(GameState.Loot, GameManager.Instance.state);
        Assert.True(Active("Canvas/Loot/Chest"));

        Commands.Execute("click Canvas/Loot/Buttons/Return");
        Run(0.5f);
        Assert.True(Active("Canvas/Lessons/MAT-3-NUM-01"));
    }
}
