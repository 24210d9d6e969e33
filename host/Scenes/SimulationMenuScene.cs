using UnityEngine;

namespace Host.Scenes
{
    /// <summary>
    /// The simulation menu: the teacher picks one of the shipped lessons and starts the race alone, with simulated players.
    /// </summary>
    public static class SimulationMenuScene
    {
        public const string Name = "SimulationMenu";

        public static void Build()
        {
            Managers.Build();
            var starter = new GameObject("Game Starter").AddComponent<GameStarter>().Set("_gameInfo", Assets.Race);
            var selector = new GameObject("Scene Selector").AddComponent<sceneselector>();
            Transform canvas = Ui.Canvas("Canvas").transform;
            Ui.Text("Title", canvas, "Simulación: " + Assets.Race.gameName);
            Transform lessons = Ui.Node("Lessons", canvas).transform;
            foreach (Lesson lesson in LessonsManager.GetLessons())
                Ui.Button(lesson.key, lessons, lesson.title, starter, nameof(GameStarter.SetLesson), lesson.key);
            Ui.Button("Start", canvas, "Comenzar", selector, nameof(sceneselector.ChangeScene), Assets.Race.scene);
        }
    }
}
