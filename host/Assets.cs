using UnityEngine;

namespace Host
{
    /// <summary>The assets the game loads from Resources by name, made as the project's asset files would hold them.</summary>
    public static class Assets
    {
        public static void RegisterAll()
        {
            var lessons = ScriptableObject.CreateInstance<LessonCollection>();
            lessons.name = "Lessons Collection";
            lessons.AddAxisLessons(Resources.Load<TextAsset>("Lessons/Matematicas"));
            GameObject manager = Engine.CreatePrefab("Lessons Manager");
            manager.AddComponent<LessonsManager>().LessonCollection = lessons;
            Resources.Register("Lessons Manager", manager);
        }
    }
}
