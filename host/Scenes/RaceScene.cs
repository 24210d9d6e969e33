/*
 * Assembles the race scene in code: the shared managers, a game manager with its music player, a
 * data collector, the main camera, the stages, the podium, the teacher's canvas and, without a
 * network, simulated players. Build creates the game manager and collector first because Canvas
 * wires panels and buttons to both. It builds the camera before Stages so the race manager can be
 * handed its CineCam. Canvas creates every panel before the buttons that show another panel, then
 * hands them all to GameCanvas and leaves the canvas inactive. Panel is public and also builds the
 * teacher menu scene's panels.
 */
using System.Collections.Generic;
using Cinemachine;
using Dorreria.Games.Manager;
using Dorreria.Race;
using Framework.Audio;
using Framework.Gameplay;
using Framework.UI;
using Framework.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Host.Scenes
{
    /// <summary>
    /// The game scene, the race of GameInfo Race: the teacher's big screen (its canvas and panels), the game manager, the
    /// lobby island, the ships and their goal, the podium, and, when no network manager runs, the simulated players.
    /// </summary>
    public static class RaceScene
    {
        public const string Name = "Race";
        /// <summary>
        /// Number of players instantiated when no PlayerNetwork instance exists, named Bot 1 to Bot
        /// 4.
        /// </summary>
        const int Bots = 4;

        public static void Build()
        {
            Managers.Build();
            // GameManager and MusicPlayer share one object; Canvas later looks up the TeamsManager
            // on this same object to wire the sort buttons.
            var game = new GameObject("Game Manager", typeof(GameManager), typeof(MusicPlayer)).GetComponent<GameManager>();
            var collector = new GameObject("Data Collector").AddComponent<DataCollector>();

            // The MainCamera tag is what Unity's Camera.main looks for; the camera starts 20 up
            // and 40 back from the origin.
            var camera = new GameObject("Main Camera", typeof(Camera), typeof(CineCam)) { tag = "MainCamera" };
            camera.transform.position = new Vector3(0, 20, -40);
            Stages(camera.GetComponent<CineCam>());
            Podium();
            Prefabs.AvatarRenderer();
            // The effect that each lobby avatar appears with, spawned from its pool by name.
            Framework.Pooling.PoolManager.CreatePoolForPrefab(Engine.CreatePrefab("PlayerSpawnFX").AddComponent<Framework.Pooling.PoolManaged>());

            // Canvas runs here, after the collector exists, because the podium and MVP panels hold
            // it.
            game.Set("simulationMenu", SimulationMenuScene.Name).Set("canvas", Canvas(game, collector))
                .Set("winMusic", AudioClip.Create("Win", 4)).Set("drawMusic", AudioClip.Create("Draw", 4))
                .Set("pauseMusic", AudioClip.Create("Pause", 30));
            game.Set("studentsMenu", Scenes.StudentMenu).Set("teachersMenu", Scenes.TeacherMenu);

            // Unity's object test treats a missing or destroyed instance as false, so the bots
            // only appear when the scene runs without a network manager.
            if (!Dorreria.PlayerNetwork.Instance)
                for (int i = 0; i < Bots; i++)
                    Object.Instantiate(Prefabs.Player).name = "Bot " + (i + 1);
        }

        /// <summary>The lobby island, the race with its ships and goal, and the podium, one shown at a time.</summary>
        static void Stages(CineCam cineCam)
        {
            var stages = new GameObject("Stages").AddComponent<RaceStageManager>();
            // The lobby and race stages share the origin, since the stage manager shows one at a
            // time; the podium stage sits at z = -200, away from both.
            Transform lobbyStage = Prefabs.Child("Lobby Stage", stages.transform, Vector3.zero);
            Transform raceStage = Prefabs.Child("Race Stage", stages.transform, Vector3.zero);
            Transform podiumStage = Prefabs.Child("Podium Stage", stages.transform, new Vector3(0, 0, -200));
            // The ocean is parented to the race stage, so it is shown and hidden with it.
            Prefabs.Child("Ocean", raceStage, Vector3.zero);
            stages.Set("lobbyStage", lobbyStage.gameObject).Set("raceStage", raceStage.gameObject).Set("podiumStage", podiumStage.gameObject);

            var lobby = lobbyStage.gameObject.AddComponent<Lobby>();
            var cameras = new CinemachineVirtualCamera[4];
            for (int i = 0; i < cameras.Length; i++)
                cameras[i] = new GameObject("Lobby Camera " + i, typeof(CinemachineVirtualCamera)).GetComponent<CinemachineVirtualCamera>();
            // These are two square paths around the island's centre: r is 6 for the first and 10
            // for the second, and the four knots run from (-r, -r) through (r, -r) and (r, r) to
            // (-r, r) at height 0.
            var paths = new MegaShape[2];
            for (int i = 0; i < paths.Length; i++)
            {
                paths[i] = new GameObject("Lobby Path " + i).AddComponent<MegaShape>();
                paths[i].transform.SetParent(lobbyStage, false);
                float r = 6 + 4 * i;
                paths[i].knots = new List<Vector3> { new Vector3(-r, 0, -r), new Vector3(r, 0, -r), new Vector3(r, 0, r), new Vector3(-r, 0, r) };
            }
            lobby.cameras = cameras;
            lobby.Set("paths", paths);
            var ground = new GameObject("Island", typeof(BoxCollider)) { tag = "Ground" };
            ground.transform.SetParent(lobbyStage, false);
            // A 40 by 1 by 40 box is lowered by half its height, so its top face lies at y = 0,
            // level with the path knots; both paths, at most 10 from the centre, stay inside its
            // half-width of 20.
            ground.GetComponent<BoxCollider>().size = new Vector3(40, 1, 40);
            ground.transform.localPosition = new Vector3(0, -0.5f, 0);

            var environment = new GameObject("Environment").AddComponent<EnvironmentManager>();
            // The three skybox materials, horizon colors and wind colors are parallel arrays of
            // equal length; no suns are given.
            environment.skyBoxMaterials = new[] { new Material((Shader)null), new Material((Shader)null), new Material((Shader)null) };
            environment.horizonColors = new[] { Color.white, Color.white, Color.white };
            environment.windColors = new[] { Color.white, Color.white, Color.white };
            environment.oceanMaterial = new Material((Shader)null);
            environment.suns = new GameObject[0];
            environment.wind = new GameObject("Wind", typeof(ParticleSystem)).GetComponent<ParticleSystem>();

            // The ships carry their crews, so they stay out of the stages that the podium hides.
            var race = new GameObject("Race").AddComponent<RaceManager>();
            // The race manager gets the CineCam from the camera built in Build.
            race.cineCam = cineCam;
            // Three start points sit on the race object at x = -8, 8 and 0, all at z = 0.
            var starts = new[] { Prefabs.Child("Start 1", race.transform, new Vector3(-8, 0, 0)), Prefabs.Child("Start 2", race.transform, new Vector3(8, 0, 0)),
                Prefabs.Child("Start 3", race.transform, Vector3.zero) };
            race.Set("shipPrefab", Prefabs.Ship).Set("startPoints", starts);
            // The camera target is a root object, outside every stage.
            new GameObject("Camera Target", typeof(CameraTarget));
            // The goal lies 60 ahead of the start points along z, as a box 40 wide, 10 high and 2
            // deep; as a trigger it reports ships entering instead of stopping them.
            var goal = new GameObject("Goal", typeof(BoxCollider)) { tag = "Goal" };
            goal.transform.SetParent(race.transform, false);
            goal.transform.localPosition = new Vector3(0, 0, 60);
            goal.GetComponent<BoxCollider>().size = new Vector3(40, 10, 2);
            goal.GetComponent<BoxCollider>().isTrigger = true;
        }

        /// <summary>Five places with an avatar and a loot label each, seen by the podium's camera.</summary>
        static void Podium()
        {
            var podium = new GameObject("Podium").AddComponent<PodiumManager>();
            var avatars = new DorreriaAvatar[5];
            var labels = new Text[5];
            for (int i = 0; i < avatars.Length; i++)
            {
                // GetComponentInChildren finds the DorreriaAvatar wherever it sits in the
                // instantiated avatar's hierarchy.
                avatars[i] = Object.Instantiate(Prefabs.Avatar, podium.transform, false).GetComponentInChildren<DorreriaAvatar>();
                // Places are 2 apart and centred on the podium: i = 0 to 4 gives x = -4, -2, 0, 2,
                // 4, and only index 0 is raised by 1.
                avatars[i].transform.localPosition = new Vector3(i * 2 - 4, i == 0 ? 1 : 0, 0);
                labels[i] = Ui.Text("Loot " + (i + 1), podium.transform, "");
            }
            // The podium camera is a root object of its own, not a child of the podium.
            podium.Set("avatars", avatars).Set("lootLabels", labels).Set("podiumCamera", new GameObject("Podium Camera", typeof(Camera)).GetComponent<Camera>());
        }

        /// <summary>The teacher's canvas and its panels, with their buttons wired as the scene's inspector would.</summary>
        static GameObject Canvas(GameManager game, DataCollector collector)
        {
            GameObject canvas = Ui.Canvas("Canvas");
            Transform root = canvas.transform;
            var gameCanvas = canvas.AddComponent<GameCanvas>();
            // The labels panel gets its label prefab, and its transform becomes the canvas's
            // labelsRoot.
            gameCanvas.labelsRoot = Ui.Add<LabelsPanel>("Labels", root).Set("labelPrefab", Prefabs.Label()).transform;

            // The network instance converts to a bool as startsHidden: with a network manager the
            // simulation panel starts hidden, and without one it is shown alongside the bots from
            // Build.
            var simulation = Panel<SimulationPanel>("Simulation", root, Dorreria.PlayerNetwork.Instance);
            GameObject botRow = Prefabs.Pooled("Bot");
            botRow.AddComponent<BotItem>().Set("nameLabel", Ui.Text("Name", botRow.transform, ""));
            // Both buttons call the row's Answer, Right with true and Wrong with false.
            Ui.Button("Right", botRow.transform, "Correcta", botRow.GetComponent<BotItem>(), nameof(BotItem.Answer), true);
            Ui.Button("Wrong", botRow.transform, "Incorrecta", botRow.GetComponent<BotItem>(), nameof(BotItem.Answer), false);
            // The simulation panel serves as its own teacher panel and edit button panel; the bot
            // row's PoolManaged component is the pool template, spawned into the Bots node.
            simulation.Set("teacherPanel", simulation).Set("editButtonPanel", simulation)
                .Set("itemPrefab", botRow.GetComponent<Framework.Pooling.PoolManaged>()).Set("container", Ui.Node("Bots", simulation.transform).transform);

            var lobby = Panel<LobbyPanel>("Lobby", root);
            GameObject playerItem = Engine.CreatePrefab("Player Item");
            playerItem.AddComponent<RectTransform>();
            // Player items are the template spawned into each team item's Players node, and the
            // team item in turn is the lobby's team template.
            playerItem.AddComponent<PlayerItem>().Set("nameLabel", Ui.Text("Name", playerItem.transform, "")).Set("userPicture", Ui.Add<RawImage>("Picture", playerItem.transform));
            GameObject teamItem = Engine.CreatePrefab("Team Item");
            teamItem.AddComponent<RectTransform>();
            teamItem.AddComponent<TeamItem>().Set("container", Ui.Node("Players", teamItem.transform).transform).Set("itemPrefab", playerItem);
            Ui.Button("Delete", teamItem.transform, "Eliminar equipo", teamItem.GetComponent<TeamItem>(), nameof(TeamItem.DeleteThisTeam));
            // Both team counters start at 0; Start hands over to the canvas's intro.
            lobby.Set("lessonLabel", Ui.Text("Lesson", lobby.transform, "")).Set("userLabel", Ui.Text("Group", lobby.transform, ""))
                .Set("codeLabel", Ui.Text("Code", lobby.transform, "")).Set("lessonScoreLabel", Ui.Text("Score", lobby.transform, ""))
                .Set("startButton", Ui.Button("Start", lobby.transform, "Comenzar", gameCanvas, nameof(GameCanvas.InvokeIntro)))
                .Set("userCounterBlue", Ui.Text("Azul Count", lobby.transform, "0")).Set("userCounterRed", Ui.Text("Rojo Count", lobby.transform, "0"))
                .Set("containerBlue", Ui.Node("Azul", lobby.transform).transform).Set("containerRed", Ui.Node("Rojo", lobby.transform).transform)
                .Set("teamItemPrefab", teamItem);
            Ui.Button("Mute", lobby.transform, "Sonido", lobby, nameof(LobbyPanel.MuteAudio));
            Ui.Button("Add Team", lobby.transform, "Agregar equipo", game, nameof(GameManager.AddTeam));
            // The sort buttons target the TeamsManager on the game manager's object, not the game
            // manager itself.
            var teams = game.GetComponent<TeamsManager>();
            Ui.Button("Sort Name", lobby.transform, "Por nombre", teams, nameof(TeamsManager.ChangeSortToName));
            Ui.Button("Sort Level", lobby.transform, "Por nivel", teams, nameof(TeamsManager.ChangeSortToLevel));
            Ui.Button("Sort Score", lobby.transform, "Por puntaje", teams, nameof(TeamsManager.ChangeSortToScore));

            var instructions = Panel<PanelBase>("Instructions", root);
            // The InstructionsPanel is added beside the PanelBase on the same object; GameCanvas
            // is given the PanelBase.
            instructions.gameObject.AddComponent<InstructionsPanel>().Set("title", Ui.Text("Title", instructions.transform, ""));

            var noPlayers = Panel<NoPlayersPanel>("No Players", root);
            noPlayers.Set("noPlayersMessage", Panel<PanelBase>("Message", noPlayers.transform)).Set("background", Ui.Image("Background", noPlayers.transform));
            // Find works by name, so it reaches the Message panel created just before; the text
            // and the Continue button go inside it.
            Ui.Text("Text", noPlayers.transform.Find("Message"), "No hay jugadores conectados");
            Ui.Button("Continue", noPlayers.transform.Find("Message"), "Continuar", noPlayers, nameof(NoPlayersPanel.HideMessage));

            var intro = Panel<GameIntroPanel>("Intro", root);
            // Window is built with startsHidden false, unlike its Intro parent; the title is then
            // placed inside it by name.
            intro.Set("panel", Panel<PanelBase>("Window", intro.transform, false)).Set("roundsNumber", Ui.Text("Rounds", intro.transform, ""));
            Ui.Text("Title", intro.transform.Find("Window"), "¡Prepárense para zarpar!");

            var countdown = Panel<CountdownPanel>("Countdown", root);
            // Number panels are stored in index order 0 to 2 with the texts 1 to 3.
            var numbers = new PanelBase[3];
            for (int i = 0; i < 3; i++)
            {
                numbers[i] = Panel<PanelBase>("Number " + (i + 1), countdown.transform);
                Ui.Text("Text", numbers[i].transform, (i + 1).ToString());
            }
            var letsGo = Panel<PanelBase>("Lets Go", countdown.transform);
            Ui.Text("Text", letsGo.transform, "¡Vamos!");
            countdown.Set("letsGo", letsGo).Set("numbers", numbers).Set("shield", Panel<PanelBase>("Shield", countdown.transform));

            var hud = Panel<HUDPanel>("HUD", root);
            GameObject bar = Prefabs.Pooled("Team Bar");
            bar.AddComponent<TeamBar>().Set("label", Ui.Text("Team", bar.transform, "")).Set("fill", Ui.Image("Fill", bar.transform));
            GameObject progress = Ui.Node("Team Progress", hud.transform);
            // The game manager keeps this progress widget as teamWidget and the HUD keeps it as
            // teamProgress, so both refer to one object.
            game.Set("teamWidget", progress.AddComponent<TeamProgressWidget>().Set("container", progress.transform).Set("barPrefab", bar.GetComponent<Framework.Pooling.PoolManaged>()));
            GameObject assert = Prefabs.Pooled("Answer");
            assert.AddComponent<AssertItem>().Set("avatarPortrait", Ui.Add<RawImage>("Portrait", assert.transform)).Set("outline", Ui.Image("Outline", assert.transform))
                .Set("nameLabel", Ui.Text("Name", assert.transform, "")).Set("amountLabel", Ui.Text("Amount", assert.transform, ""));
            // Answer items are pooled and laid out in a row by the horizontal layout group the
            // widget is given.
            GameObject answers = Ui.Node("Answers", hud.transform, typeof(HorizontalLayoutGroup));
            answers.AddComponent<AnswersWidget>().Set("layoutGroup", answers.GetComponent<HorizontalLayoutGroup>()).Set("assertPrefab", assert.GetComponent<Framework.Pooling.PoolManaged>());
            hud.Set("timer", Ui.Node("Timer", hud.transform)).Set("teamProgress", progress).Set("answers", answers);
            Ui.Button("Pause", hud.transform, "Pausa", gameCanvas, nameof(GameCanvas.InvokePause));

            var pause = Panel<PausePanel>("Pause", root);
            pause.Set("window", Panel<PanelBase>("Window", pause.transform, false));
            // Continue, Restart and End all go through the game canvas, inside the pause window
            // found by name.
            Ui.Button("Continue", pause.transform.Find("Window"), "Continuar", gameCanvas, nameof(GameCanvas.InvokeContinue));
            Ui.Button("Restart", pause.transform.Find("Window"), "Reiniciar", gameCanvas, nameof(GameCanvas.InvokeRestart));
            Ui.Button("End", pause.transform.Find("Window"), "Terminar", gameCanvas, nameof(GameCanvas.InvokeGameOver));

            var gameOver = Panel<RoundEndPanel>("Game Over", root);
            gameOver.Set("window", Panel<PanelBase>("Window", gameOver.transform, false));
            Ui.Text("Text", gameOver.transform.Find("Window"), "¡Fin de la carrera!");

            var winner = Panel<TeamWinnerPanel>("Winner", root);
            winner.Set("sentenceLabel", Ui.Text("Sentence", winner.transform, "")).Set("winnerLabel", Ui.Text("Team", winner.transform, ""))
                .Set("coloredImage", new[] { Ui.Image("Flag", winner.transform) });

            var podium = Panel<PodiumPanel>("Podium", root);
            podium.Set("avatarRawImage", Ui.Add<RawImage>("Avatars", podium.transform)).Set("collector", collector);
            var mvp = Panel<MVPPanel>("MVP", root);
            // teamImage, banners and infoObjects are given as empty arrays.
            mvp.Set("avatarRawImage", Ui.Add<RawImage>("Avatar", mvp.transform)).Set("panel", Panel<PanelBase>("Window", mvp.transform)).Set("collector", collector)
                .Set("playerUsername", Ui.Text("Name", mvp.transform, "")).Set("playerLastName", Ui.Text("Last Name", mvp.transform, ""))
                .Set("pointsText", Ui.Text("Points", mvp.transform, "")).Set("skippedText", Ui.Text("Skipped", mvp.transform, ""))
                .Set("wrightText", Ui.Text("Right", mvp.transform, "")).Set("bestCombo", Ui.Text("Combo", mvp.transform, ""))
                .Set("gemsCounter", Ui.Text("Gems", mvp.transform, "")).Set("teamImage", new Image[0]).Set("banners", new GameObject[0])
                .Set("infoObjects", new GameObject[0]).Set("playerImg", Ui.Node("Picture", mvp.transform));

            var loot = Panel<Dorreria.Games.Manager.LootPanel>("Loot", root);
            var lootNumbers = new PanelBase[3];
            for (int i = 0; i < 3; i++)
            {
                lootNumbers[i] = Panel<PanelBase>("Number " + (i + 1), loot.transform);
                Ui.Text("Text", lootNumbers[i].transform, (i + 1).ToString());
            }
            GameObject lootButtons = Ui.Node("Buttons", loot.transform);
            Ui.Button("Again", lootButtons.transform, "Otra carrera", gameCanvas, nameof(GameCanvas.InvokeLobby));
            Ui.Button("Return", lootButtons.transform, "Salir", gameCanvas, nameof(GameCanvas.InvokeReturn));
            loot.Set("letsGo", Panel<PanelBase>("Lets Go", loot.transform)).Set("numbers", lootNumbers).Set("loot", Panel<PanelBase>("Chest", loot.transform))
                .Set("fillImage", Ui.Image("Timer Fill", loot.transform)).Set("button", lootButtons).Set("timer", Ui.Node("Timer", loot.transform));
            // The Chest panel is found by name, so this text has to follow the Set chain that
            // creates it.
            Ui.Text("Text", loot.transform.Find("Chest"), "¡Los estudiantes abren el cofre!");

            // The Next buttons are made only now, once podium, MVP and loot all exist, chaining
            // winner to podium to MVP to loot through the canvas's Show.
            Ui.Button("Next", winner.transform, "Podio", gameCanvas, nameof(GameCanvas.Show), podium);
            Ui.Button("Next", podium.transform, "Mejor jugador", gameCanvas, nameof(GameCanvas.Show), mvp);
            Ui.Button("Next", mvp.transform, "Cofre", gameCanvas, nameof(GameCanvas.Show), loot);

            var leaderboard = Panel<LessonLeaderboardPanel>("Leaderboard", root);
            var boards = new LearderboardsPanelDictionary();
            // There is one board per LeaderboardType value, named by its ToString and keyed by the
            // value, so adding a value to the enum adds a board.
            foreach (LeaderboardType type in System.Enum.GetValues(typeof(LeaderboardType)))
                boards[type] = Board(type.ToString(), leaderboard.transform);
            leaderboard.Set("_loading", Ui.Button("Loading", leaderboard.transform, "", null, null)).Set("_raycastblocker", Panel<PanelBase>("Blocker", leaderboard.transform))
                .Set("_panel", boards);
            // The two toggles call the leaderboard's ShowSchool and ShowAllLessons on each change.
            Ui.Add<Toggle>("School", leaderboard.transform).onValueChanged.Wire(leaderboard, nameof(LessonLeaderboardPanel.ShowSchool));
            Ui.Add<Toggle>("All Lessons", leaderboard.transform).onValueChanged.Wire(leaderboard, nameof(LessonLeaderboardPanel.ShowAllLessons));
            // Back from the leaderboard and Back from the instructions both show the lobby, whose
            // buttons lead to those panels.
            Ui.Button("Back", leaderboard.transform, "Volver", gameCanvas, nameof(GameCanvas.Show), lobby);
            Ui.Button("Back", instructions.transform, "Volver", gameCanvas, nameof(GameCanvas.Show), lobby);
            Ui.Button("Instructions", lobby.transform, "Instrucciones", gameCanvas, nameof(GameCanvas.Show), instructions);
            Ui.Button("Leaderboard", lobby.transform, "Posiciones", gameCanvas, nameof(GameCanvas.Show), leaderboard);

            // Every panel is handed to the game canvas; Choose Theme is an empty panel, and the
            // fade panel comes from the landing scene's builder.
            gameCanvas.Set("simulationPanel", simulation).Set("lobbyPanel", lobby).Set("instructionsPanel", instructions).Set("noPlayersPanel", noPlayers)
                .Set("introPanel", intro).Set("countdownPanel", countdown).Set("_HUDPanel", hud).Set("pausePanel", pause).Set("gameOverPanel", gameOver)
                .Set("winnerPanel", winner).Set("podiumPanel", podium).Set("lootPanel", loot).Set("mvpPanel", mvp)
                .Set("chooseThemePanel", Panel<PanelBase>("Choose Theme", root)).Set("leaderboardPanel", leaderboard)
                .Set("fadePanel", LandingScene.Fade(root));
            // The game manager shows the teacher's canvas; a student's pad never does.
            canvas.SetActive(false);
            return canvas;
        }

        /// <summary>One of the leaderboard's boards: a list with a row per result, each row reading the board's result at its index.</summary>
        static LeaderboardPanel Board(string name, Transform parent)
        {
            var board = Ui.Add<LeaderboardPanel>(name, parent);
            GameObject row = Engine.CreatePrefab("Result");
            row.AddComponent<RectTransform>();
            // Each row holds its own board, so rows spawned for one board read that board's
            // results.
            row.AddComponent<LeaderboardItem>().Set("_panel", board).Set("_dateLabel", Ui.Text("Date", row.transform, "")).Set("_scoreLabel", Ui.Text("Score", row.transform, ""))
                .Set("_lessonTitleLabel", Ui.Text("Lesson", row.transform, "")).Set("_deltaLabel", Ui.Text("Delta", row.transform, ""))
                .Set("_highScoreIcon", Ui.Image("High Score", row.transform).gameObject);
            var list = Ui.Add<ScrollList>("Results", board.transform);
            // The scroll list's template is the row, and the list's own transform is its content.
            board.Set("scrollList", list.Set("itemTemplate", row.GetComponent<LeaderboardItem>()).Set("content", list.transform));
            // Boards start inactive; the leaderboard panel holds them in its dictionary.
            board.gameObject.SetActive(false);
            return board;
        }

        /// <summary>A panel filling its parent, shown unless it starts hidden.</summary>
        public static T Panel<T>(string name, Transform parent, bool startsHidden = true) where T : PanelBase
        {
            var panel = Ui.Add<T>(name, parent);
            // startsHidden defaults to true, so a panel is hidden at start unless the caller
            // passes false.
            panel.startsHidden = startsHidden;
            return panel;
        }
    }
}
