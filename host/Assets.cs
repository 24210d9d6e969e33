using System.Collections.Generic;
using Framework.Audio;
using UnityEngine;

namespace Host
{
    /// <summary>The assets the game loads by name or that scenes refer to, made as the project's asset files would hold them.</summary>
    public static class Assets
    {
        /// <summary>The boat race: two teams (a third when the teacher adds one), a timer and the team progress bars.</summary>
        public static GameInfo Race { get; private set; }

        public static void RegisterAll()
        {
            var lessons = ScriptableObject.CreateInstance<LessonCollection>();
            lessons.name = "Lessons Collection";
            lessons.AddAxisLessons(Resources.Load<TextAsset>("Lessons/Matematicas"));
            GameObject manager = Engine.CreatePrefab("Lessons Manager");
            manager.AddComponent<LessonsManager>().LessonCollection = lessons;
            Resources.Register("Lessons Manager", manager);

            var music = ScriptableObject.CreateInstance<InteractiveMusic>();
            music.segments = new List<AudioClip> { AudioClip.Create("Race 1", 30), AudioClip.Create("Race 2", 30), AudioClip.Create("Race 3", 30) };
            Race = ScriptableObject.CreateInstance<GameInfo>();
            Race.name = Race.gameName = "Carrera de barcos";
            Race.scene = Scenes.RaceScene.Name;
            Race.music = music;
            Race.useTimer = Race.useProgress = true;
            Race.duration = 300;
            Race.playerPrefab = Prefabs.Player;
            Race.maximumPlayers = 10;
            Race.minimumTeams = 2;
            Race.maximumTeams = 3;
            // A team takes the last entry that no team holds: Rojo and Azul first, then Verde for a team the teacher adds.
            Race.teamsInfo = new List<GameInfo.TeamInfo>
            {
                new GameInfo.TeamInfo { name = "Verde", color = new Color(0.3f, 0.8f, 0.3f) },
                new GameInfo.TeamInfo { name = "Azul", color = new Color(0.2f, 0.5f, 1f) },
                new GameInfo.TeamInfo { name = "Rojo", color = new Color(1f, 0.25f, 0.25f) }
            };
        }
    }
}
