/*
 * Builds the Landing scene by hand: the managers, a Landing component on its own object, and a
 * canvas with splash, landing and conditions panels plus the fade. Buttons call Landing's methods
 * by name. The panels, texts, fade and the two menu scene names are handed to Landing at the end,
 * once they all exist. Fade is public because the pad scene builds the same transition.
 */
using Dorreria.Menu;
using Framework.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Host.Scenes
{
    /// <summary>The first scene: splash, landing (teacher or student), conditions, and the fade into the menus.</summary>
    public static class LandingScene
    {
        public const string Name = "Landing";

        public static void Build()
        {
            // The managers are built before any landing object.
            Managers.Build();
            var landing = new GameObject("Landing").AddComponent<Landing>();
            Transform canvas = Ui.Canvas("Canvas").transform;

            var splash = Ui.Add<PanelBase>("Splash", canvas);
            // A tap on the splash's Continue button calls Landing.ShowLanding.
            Ui.Button("Continue", splash.transform, "Toca para continuar", landing, nameof(Landing.ShowLanding));
            var logo = Ui.Add<PanelBase>("Logo", splash.transform);
            Ui.Image("LogoImage", logo.transform);
            // The version text starts empty and is handed to Landing as textVersion.
            Text version = Ui.Text("Version", splash.transform, "");

            var panel = Ui.Add<PanelBase>("LandingPanel", canvas);
            Ui.Button("Teacher", panel.transform, "Profesor", landing, nameof(Landing.SelectTeacherMenu));
            Ui.Button("Student", panel.transform, "Estudiante", landing, nameof(Landing.SelectStudentMenu));
            Ui.Button("Conditions", panel.transform, "Términos y condiciones", landing, nameof(Landing.ShowConditions));
            GameObject quit = Ui.Button("Quit", panel.transform, "Salir", landing, nameof(Landing.QuitApplication)).gameObject;
            // The Quit button is deactivated before ShowPerPlatform is added. A component added to
            // an inactive object gets Awake only on activation, so disableFor (iOS) is already set
            // when it first runs.
            quit.SetActive(false);
            quit.AddComponent<ShowPerPlatform>().disableFor = new System.Collections.Generic.List<ShowPerPlatform.Platform> { ShowPerPlatform.Platform.iOS };
            quit.SetActive(true);
            Ui.Node("BuildVersion", panel.transform, typeof(BuildVersion));

            var conditions = Ui.Add<PanelBase>("ConditionsPanel", canvas);
            Button politics = Ui.Button("Politics", conditions.transform, "Política de privacidad", landing, nameof(Landing.ShowPolitics));
            Button terms = Ui.Button("Terms", conditions.transform, "Términos de uso", landing, nameof(Landing.ShowTerms));
            Text politicsText = Ui.Text("PoliticsText", conditions.transform, "Política de privacidad: los datos de la clase solo se usan para el juego.");
            Text termsText = Ui.Text("TermsText", conditions.transform, "Términos de uso: el juego es para el aula.");
            // The privacy text is shown at start and the terms text is hidden.
            termsText.gameObject.SetActive(false);
            Ui.Button("Close", conditions.transform, "Cerrar", landing, nameof(Landing.ShowLanding));

            UIFade fade = Fade(canvas);

            // The student and teacher scene names are what the Student and Teacher buttons lead to
            // through Landing.
            landing.Set("studentSceneName", Scenes.StudentMenu)
                .Set("teacherSceneName", Scenes.TeacherMenu)
                .Set("splashPanel", splash).Set("splashLogo", logo).Set("landingPanel", panel).Set("conditionsPanel", conditions)
                .Set("politicsButton", politics).Set("termsButton", terms)
                .Set("politicsText", politicsText.gameObject).Set("termsText", termsText.gameObject)
                .Set("fadePanel", fade).Set("textVersion", version);
        }

        /// <summary>The transition that fades in at start and slides out before a scene change, with its loading prefab.</summary>
        public static UIFade Fade(Transform canvas)
        {
            // The Loader prefab is tagged "Loader" and given to the fade as its loader.
            GameObject loader = Engine.CreatePrefab("Loader");
            loader.tag = "Loader";
            // The fade's node carries a CanvasGroup, an Image and UIFade, and the Image becomes
            // the fade's img.
            GameObject go = Ui.Node("Fade", canvas, typeof(CanvasGroup), typeof(Image), typeof(UIFade));
            var fade = go.GetComponent<UIFade>();
            fade.img = go.GetComponent<Image>();
            fade.loader = loader;
            // The Swipe and Scale images are created as children of the fade object.
            fade.SwipeFadeObject = Ui.Image("Swipe", go.transform).gameObject;
            fade.ScaleObject = Ui.Image("Scale", go.transform).gameObject;
            return fade;
        }
    }
}
