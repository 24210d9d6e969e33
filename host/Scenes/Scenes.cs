using UnityEngine;

namespace Host.Scenes
{
    /// <summary>The scenes the game loads by name, each with the builder that plays the part of its scene file.</summary>
    public static class Scenes
    {
        public const string TeacherMenu = "TeacherMenu";
        public const string StudentMenu = "StudentMenu";

        public static void RegisterAll()
        {
            Assets.RegisterAll();
            Engine.RegisterScene(LandingScene.Name, LandingScene.Build);
            Engine.RegisterScene(SimulationMenuScene.Name, SimulationMenuScene.Build);
            Engine.RegisterScene(RaceScene.Name, RaceScene.Build);
            Engine.RegisterScene(TeacherMenu, TeacherMenuScene.Build);
            Engine.RegisterScene(StudentMenu, StudentMenuScene.Build);
            Engine.RegisterScene(PadScene.Name, PadScene.Build);
            Engine.RegisterScene(FlexTestScene.Name, FlexTestScene.Build);
        }
    }
}
