/*
 * Drives the teacher's simulated race from start to finish through the host's text commands and
 * the engine clock, then reads the results from GameManager and the UI. Every test begins in the
 * lobby that the constructor builds, with four simulated players for the chosen lesson. The
 * helpers build on each other: StartRace waits out the intro and the countdown, Answer clicks the
 * bot rows, and AzulWins sails Azul home. After that, Next steps through the result panels.
 * LobbyLeaderboardTests instead checks the lobby's leaderboard against uploaded progress.
 */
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
    /// <summary>
    /// Every test starts from the same point. All scenes are registered, the simulation menu is
    /// loaded, lesson MAT-3-NUM-01 is picked and Start is pressed. Two seconds are then run so the
    /// lobby is up before any assertion.
    /// </summary>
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

    /// <summary>
    /// GetComponent gives null when the object has no Text, and reading .text then throws, so only
    /// label paths are passed here.
    /// </summary>
    static string Text(string path) { return Commands.Find(path).GetComponent<Text>().text; }

    /// <summary>Presses each panel's Next button in turn.</summary>
    static void Next(params string[] panels)
    {
        foreach (string panel in panels)
        {
            // For example, Next("Winner", "Podium") clicks Canvas/Winner/Next and then
            // Canvas/Podium/Next, with one second between them so each panel can hand over to the
            // next.
            Commands.Execute("click Canvas/" + panel + "/Next");
            Run(1f);
        }
    }

    /// <summary>The rows of the simulated players of a team, from which the teacher answers for them.</summary>
    static BotItem[] Team(string alias) { return Object.FindObjectsOfType<BotItem>().Where(b => b.player.team == alias).ToArray(); }

    /// <summary>
    /// Single throws unless exactly one ship carries the alias, so every call also checks that the
    /// team has one ship.
    /// </summary>
    static Ship Ship(string alias) { return Object.FindObjectsOfType<Ship>().Single(s => s.teamID == alias); }

    /// <summary>
    /// Clicks Right or Wrong on the team's rows in turn, wrapping with i % team.Length. With 2 Azul
    /// bots, 5 answers go to rows 0, 1, 0, 1 and 0, so the first row answers 3 times and the second
    /// 2 times.
    /// </summary>
    static void Answer(string alias, int answers, bool correct = true)
    {
        BotItem[] team = Team(alias);
        for (int i = 0; i < answers; i++)
            Commands.Execute("click " + Commands.PathOf(team[i % team.Length].gameObject) + (correct ? "/Right" : "/Wrong"));
    }

    static void StartRace()
    {
        Commands.Execute("click Canvas/Lobby/Start");
        // Nine seconds covers the intro and the countdown: the test below finds Intro after 1
        // second, Countdown after 3 and Start after 9. Callers therefore begin racing with both
        // ships placed.
        Run(9f);
    }

    /// <summary>Team Azul sails three times, through the goal.</summary>
    static void AzulWins()
    {
        StartRace();
        AzulSailsHome();
    }

    /// <summary>
    /// Each move is five right answers, which fill the bar at 0.2 each and sail the ship 20 units.
    /// Eight seconds lets the ship arrive before the next round. Three moves take Azul through the
    /// goal while Rojo never moves.
    /// </summary>
    static void AzulSailsHome()
    {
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
        // Team Item(Clone) is the instantiated row for Azul. Its Players children must show the
        // Azul bots' names, and both sides are sorted so only the set of names matters.
        Transform list = Commands.Find("Canvas/Lobby/Azul/Team Item(Clone)/Players").transform;
        var shown = Enumerable.Range(0, list.childCount).Select(i => list.GetChild(i).Find("Name").GetComponent<Text>().text);
        Assert.Equal(Team("Azul").Select(b => b.player.data.name).OrderBy(n => n), shown.OrderBy(n => n));
    }

    [Fact]
    public void AddingATeamSpreadsThePlayersAndDeletingItGathersThemAgain()
    {
        Commands.Execute("click Canvas/Lobby/Add Team");
        Run(0.5f);
        // The new team Verde is appended and takes one player from Azul, so the counts go from 2
        // and 2 to 2, 1 and 1. Azul's label and Verde's list both reflect the move.
        Assert.Equal(new[] { "Rojo", "Azul", "Verde" }, GameManager.Instance.teamsList.Select(t => t.alias));
        Assert.Equal(new[] { 2, 1, 1 }, GameManager.Instance.teamsList.Select(t => t.playersList.Count));
        Assert.Equal("1", Text("Canvas/Lobby/Azul Count"));
        Assert.Equal(1, Commands.Find("Canvas/Lobby/Team Item(Clone)/Players").transform.childCount);

        Commands.Execute("click Canvas/Lobby/Team Item(Clone)/Delete");
        Run(0.5f);
        // Deleting Verde gives its player back, so each team has two again and only the Azul and
        // Rojo items are left.
        Assert.Equal(new[] { 2, 2 }, GameManager.Instance.teamsList.Select(t => t.playersList.Count));
        Assert.Equal(new[] { "Azul", "Rojo" }, Object.FindObjectsOfType<TeamItem>().Select(t => t.transform.parent.name).OrderBy(n => n));
    }

    [Fact]
    public void InstructionsShowTheLessonTitleAndBackLeadsToTheLobby()
    {
        Commands.Execute("click Canvas/Lobby/Instructions");
        Run(1f);
        Assert.False(Active("Canvas/Lobby"));
        Assert.Equal(LessonsManager.GetLesson("MAT-3-NUM-01").title, Text("Canvas/Instructions/Title"));
        Commands.Execute("click Canvas/Instructions/Back");
        Run(1f);
        Assert.True(Active("Canvas/Lobby"));
    }

    [Fact]
    public void IntroAndCountdownLeadToTheRace()
    {
        Commands.Execute("click Canvas/Lobby/Start");
        Run(1f);
        // Times are counted from the Start click: Intro at 1 second, Countdown at 3, and the
        // race's Start state at 9, by which point both ships exist.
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
        // The two wrong answers come first to show they leave the bar alone. The four right
        // answers then set the target to 0.8, at 0.2 each, and the ship stays at z 0 until the bar
        // is full.
        Answer("Azul", 2, correct: false);
        Answer("Azul", 4);
        Run(5f);
        Assert.Equal(0.8f, Object.FindObjectsOfType<TeamBar>().Single(b => b.alias == "Azul").target, 3);
        Assert.Equal(0f, Ship("Azul").transform.localPosition.z);

        // The fifth right answer fills the bar. After 8 seconds Azul has sailed 20 units along z,
        // while Rojo, with no answers, has not moved.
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
        // Time.timeScale 0 freezes the game clock, yet at least one AudioSource on the GameManager
        // keeps playing during the pause.
        Assert.Contains(GameManager.Instance.GetComponents<AudioSource>(), source => source.isPlaying);

        Commands.Execute("click Canvas/Pause/Window/Continue");
        Run(1f);
        // Continue is a state of its own, not a return to Start, and it restores timeScale 1.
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
        // The Winner panel follows the Game Over panel within 6 seconds and names the winning
        // team.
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
        // The same pad receives GameOver twice with opposite winners, so which view it shows must
        // follow its local player's team each time.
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
        // A 20-second race with no answers is still running at 15 seconds and over at 20 with no
        // winner. The Winner panel then shows Empate instead of a team.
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
    public void RestartKeepsThePlayersInTheirTeamsAndPlaysTheRaceAgain()
    {
        StartRace();
        Answer("Azul", 5);
        Run(8f);
        // Maps each bot's player to its team before the restart, so every player's team can be
        // compared after it.
        var teams = Object.FindObjectsOfType<BotItem>().ToDictionary(b => b.player, b => b.player.team);
        Commands.Execute("click Canvas/HUD/Pause");
        Run(1f);
        Commands.Execute("click Canvas/Pause/Window/Restart");
        Run(9f);
        Assert.Equal(GameState.Start, GameManager.Instance.state);
        Assert.Equal(4, GameManager.Instance.playersList.Count);
        Assert.All(teams, entry => Assert.Equal(entry.Value, entry.Key.team));
        // After Restart, Azul's ship is back at z 0 and its list holds the team's 2 players. Three
        // fresh moves are still needed to win.
        Assert.Equal(2, Ship("Azul").list.Count);
        Assert.Equal(0f, Ship("Azul").transform.localPosition.z);

        AzulSailsHome();
        Assert.Equal("Azul", GameManager.Instance.winner.alias);
    }

    [Fact]
    public void ARaceAfterAWonRaceEndedWithNoAnswersIsATie()
    {
        AzulWins();
        Run(6f);
        // The first race is played through Winner, Podium, MVP and the loot countdown, and Again
        // then leads to a new race. That race is ended with End and no answers, so winner must be
        // null rather than still Azul.
        Next("Winner", "Podium", "MVP");
        Run(4f);
        Commands.Execute("click Canvas/Loot/Buttons/Again");
        Run(1f);
        StartRace();
        Commands.Execute("click Canvas/HUD/Pause");
        Run(1f);
        Commands.Execute("click Canvas/Pause/Window/End");
        Run(6f);
        Assert.Null(GameManager.Instance.winner);
        Assert.Equal("Empate", Text("Canvas/Winner/Team"));
    }

    [Fact]
    public void PodiumShowsThePlayersByRightAnswers()
    {
        AzulWins();
        Run(6f);
        Next("Winner");
        Assert.True(Active("Canvas/Podium"));
        // AzulWins splits 15 right answers between Azul's rows as 9 and 6 (3 and 2 per move),
        // worth 90 and 60 at 10 each. The Rojo players show 0, the fifth slot is empty, and only 4
        // avatars are active.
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
        // The best player is the Azul row with 9 right answers, worth 90 gems.
        Assert.Equal("9 correctas", Text("Canvas/MVP/Right"));
        Assert.Equal("90 gemas", Text("Canvas/MVP/Points"));
    }

    [Fact]
    public void LootCountdownStartsTheChestAndReturnLeadsToTheMenu()
    {
        AzulWins();
        Run(6f);
        Next("Winner", "Podium", "MVP");
        // Number 3 is the first step of the loot countdown. After 4 seconds the state is Loot and
        // the chest shows.
        Assert.True(Active("Canvas/Loot/Number 3"));
        Run(4f);
        Assert.Equal(GameState.Loot, GameManager.Instance.state);
        Assert.True(Active("Canvas/Loot/Chest"));

        // Return leaves the race for the lesson menu, where this lesson's entry is visible.
        Commands.Execute("click Canvas/Loot/Buttons/Return");
        Run(0.5f);
        Assert.True(Active("Canvas/Lessons/MAT-3-NUM-01"));
    }
}

/// <summary>The lobby's leaderboard against the web API stand-in, which builds it from the progress the pads uploaded.</summary>
[Collection("Backend")]
public class LobbyLeaderboardTests : EngineTest
{
    /// <summary>
    /// Starts in the lobby like the race tests, but with lesson MAT-4-GEO-01 so it matches the
    /// first upload. Tests in the Backend collection run one at a time, not in parallel.
    /// </summary>
    public LobbyLeaderboardTests(Backend backend)
    {
        Scenes.RegisterAll();
        Engine.LoadScene(SimulationMenuScene.Name);
        Run(0.5f);
        Commands.Execute("click MAT-4-GEO-01");
        Commands.Execute("click Start");
        Run(2f);
    }

    /// <summary>A student's answers of one race, as the pad uploads them for the class.</summary>
    static void Upload(string student, string lesson, int loot)
    {
        // Each upload gets a fresh session_hash GUID, and its JSON holds one answer carrying the
        // loot, which shows up as the row's points. Backend.Await blocks until the request is
        // answered.
        RequestsManager.Instance.SaveProgress("4A7K2Q", "{\"username\":\"" + student + "\",\"key\":\"" + lesson + "\",\"lesson\":\"" + lesson
            + "\",\"session_hash\":\"" + System.Guid.NewGuid() + "\",\"answers\":[{\"loot\":" + loot + "}]}");
        Backend.Await();
    }

    /// <summary>The lesson and points of each row the board lists, once the board's request is answered.</summary>
    static string[] Rows(string board)
    {
        // Running first lets the board send its request, and Await then waits for the reply.
        // Inactive rows are left out of the result.
        Run(1.2f);
        Backend.Await();
        Transform list = Commands.Find("Canvas/Leaderboard/" + board + "/Results").transform;
        Assert.True(list.gameObject.activeInHierarchy);
        return Enumerable.Range(0, list.childCount).Select(list.GetChild).Where(row => row.gameObject.activeSelf)
            .Select(row => row.Find("Lesson").GetComponent<Text>().text + " " + row.Find("Score").GetComponent<Text>().text).ToArray();
    }

    [Fact]
    public void LeaderboardListsTheGroupsResultsOfThisLessonOrOfAll()
    {
        Upload("ana", "MAT-4-GEO-01", 70);
        Upload("beto", "MAT-4-NUM-01", 40);
        // The teacher's class and the lesson last chosen in the lesson menu.
        PlayerData.Instance.data.code = "4A7K2Q";
        PlayerPrefs.SetString("LastLesson", "MAT-4-GEO-01");

        Commands.Execute("click Canvas/Lobby/Leaderboard");
        // The per-lesson board shows only ana's MAT-4-GEO-01 row, matching LastLesson; beto's
        // other lesson is not listed.
        Assert.Equal(new[] { "MAT-4-GEO-01 70" }, Rows("GroupLeaderboardByContent"));

        // Turning All Lessons on switches to GroupLeaderboard, which lists both lessons, and hides
        // the per-lesson board.
        Commands.Execute("toggle Canvas/Leaderboard/All Lessons on");
        string[] all = Rows("GroupLeaderboard");
        Assert.Contains("MAT-4-GEO-01 70", all);
        Assert.Contains("MAT-4-NUM-01 40", all);
        Assert.False(Commands.Find("Canvas/Leaderboard/GroupLeaderboardByContent").activeSelf);
    }
}
