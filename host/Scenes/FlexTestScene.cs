/*
 * Builds the FlexTest scene by hand. It creates a canvas carrying FlexTest and sceneselector,
 * three panels, and a top bar whose buttons call FlexTest to switch panels. The panels are built
 * first and handed to FlexTest by field name at the end, so every reference exists before it is
 * set. The test panel also creates a Sprites Manager root object outside the canvas, filled
 * through reflection with SpritesManager's own non-public nested types.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Dorreria.Menu;
using Flexgrid;
using Framework.UI;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace Host.Scenes
{
    /// <summary>
    /// The test and help screens: a landing panel (with the way back to Landing), a test panel whose grid lays out the
    /// picture counter for the screen, and a help panel with its video.
    /// </summary>
    public static class FlexTestScene
    {
        public const string Name = "FlexTest";

        public static void Build()
        {
            Transform canvas = Ui.Canvas("Canvas").transform;
            var test = canvas.gameObject.AddComponent<FlexTest>();
            var selector = canvas.gameObject.AddComponent<sceneselector>();

            // The landing panel starts visible; the test and help panels are built with
            // startsHidden set.
            PanelAnimations landing = Panel("LandingPanel", canvas, false);
            // This button calls sceneselector.ChangeScene with Landing's scene name.
            Ui.Button("Exit", landing.transform, "Volver al inicio", selector, nameof(sceneselector.ChangeScene), LandingScene.Name);
            PanelAnimations testPanel = TestPanel(canvas);
            PanelAnimations help = HelpPanel(canvas, test);

            var top = Ui.Add<PanelBase>("Top", canvas);
            Ui.Button("Landing", top.transform, "Inicio", test, nameof(FlexTest.ShowLanding));
            Ui.Button("Test", top.transform, "Prueba", test, nameof(FlexTest.ShowFlex));
            Ui.Button("Help", top.transform, "Ayuda", test, nameof(FlexTest.ShowHelp));
            // The Set calls chain, so the four panel fields are filled in one statement after all
            // panels exist.
            test.Set("landingPanel", landing).Set("testPanel", testPanel).Set("helpPanel", help).Set("topButtons", top);
        }

        static PanelAnimations Panel(string name, Transform parent, bool startsHidden)
        {
            // Every panel also gets a CanvasGroup beside its PanelAnimations.
            var panel = Ui.Node(name, parent, typeof(CanvasGroup), typeof(PanelAnimations)).GetComponent<PanelAnimations>();
            panel.startsHidden = startsHidden;
            return panel;
        }

        /// <summary>
        /// The grid, driven by the panel's FlexManager, with three items: the picture counter's fields, its picture, and a
        /// caption. The sprites manager holds one set: apples one by one up to four, then baskets of five.
        /// </summary>
        static PanelAnimations TestPanel(Transform canvas)
        {
            PanelAnimations panel = Panel("TestPanel", canvas, true);
            var background = Ui.Add<RawImage>("Background", panel.transform);
            var grid = Ui.Node("Grid", panel.transform, typeof(FlexGrid)).GetComponent<FlexGrid>();
            // The FlexManager gets the background and an array holding the one grid.
            panel.gameObject.AddComponent<FlexManager>().Set("Background", background).Set("FlexGrids", new[] { grid });

            // The form and the caption are given 1 by 1 and the picture 2 by 2, through FlexItem's
            // _width and _height.
            var form = Item("Form", grid, 1, 1).gameObject.AddComponent<SetImagePanel>();
            var picture = Item("Picture", grid, 2, 2).gameObject.AddComponent<SpriteMultiplier>();
            Ui.Text("Caption", Item("Legend", grid, 1, 1), "Cuenta con dibujos");
            // SetImagePanel gets the form's two inputs and the picture to change; the "Mostrar"
            // button calls its SetSprite.
            form.Set("input_name", Menus.Input("Name", form.transform)).Set("input_count", Menus.Input("Count", form.transform))
                .Set("multiplier", picture);
            Ui.Button("Set", form.transform, "Mostrar", form, nameof(SetImagePanel.SetSprite));

            var positions = List("Positions");
            for (int count = 1; count <= 4; count++)
            {
                var list = new List<Vector2>();
                // Builds one list of offsets per count from 1 to 4, 120 apart and centred on x =
                // 0. Count 3 gives (i − 1) × 120 = −120, 0, 120; count 4 gives −180, −60, 60, 180;
                // count 1 gives 0.
                for (int i = 0; i < count; i++) list.Add(new Vector2((i - (count - 1) / 2f) * 120, 0));
                positions.Add(Nested("Positions").Set("list", list));
            }
            var images = List("ImageCoded");
            // Manzana has unity 1 for the range 1..4, and Cesta has unity 5 for 5..20, both with
            // multiple set.
            images.Add(Nested("ImageCoded").Set("sprite", Sprite.Create("Manzana")).Set("unity", 1f).Set("multiple", true).Set("range", new Vector2(1, 4)));
            images.Add(Nested("ImageCoded").Set("sprite", Sprite.Create("Cesta")).Set("unity", 5f).Set("multiple", true).Set("range", new Vector2(5, 20)));
            var types = List("ImageSystem");
            // Both image sets go into one system, whose id is "Manzanas".
            types.Add(Nested("ImageSystem").Set("id", "Manzanas").Set("images", images));
            new GameObject("Sprites Manager").AddComponent<SpritesManager>().Set("types", types).Set("positions", positions);
            return panel;
        }

        static Transform Item(string name, FlexGrid grid, float width, float height)
        {
            // The item is a grid child carrying FlexItem, and its transform is returned for the
            // caller to fill.
            return Ui.Node(name, grid.transform, typeof(FlexItem)).GetComponent<FlexItem>().Set("_width", width).Set("_height", height).transform;
        }

        /// <summary>An inspector value of one of SpritesManager's own serialized structs.</summary>
        static object Nested(string type)
        {
            // The type name must be a non-public type nested in SpritesManager. Otherwise
            // GetNestedType gives null and creating the instance throws during Build.
            return Activator.CreateInstance(typeof(SpritesManager).GetNestedType(type, BindingFlags.NonPublic));
        }

        static IList List(string type)
        {
            // A List of that nested type is created so that it matches the field it is assigned
            // to. Its IList.Add then accepts only instances of that type, such as those Nested
            // returns.
            return (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(typeof(SpritesManager).GetNestedType(type, BindingFlags.NonPublic)));
        }

        /// <summary>
        /// The help video (a ten-second clip) behind its play button; the display shows it with a slider that follows it
        /// (the Follow toggle lets the slider seek), and buttons shown by a tap on the picture that hide after three idle
        /// seconds.
        /// </summary>
        static PanelAnimations HelpPanel(Transform canvas, FlexTest test)
        {
            PanelAnimations panel = Panel("HelpPanel", canvas, true);
            // The video player is created on its own object and then parented to the panel,
            // keeping its local position.
            var player = new GameObject("Video Player").AddComponent<VideoPlayer>();
            player.transform.SetParent(panel.transform, false);
            player.clip = new VideoClip { name = "Ayuda" };

            // Play starts with no listener and is wired once the display exists, with the player
            // as PlayVideo's argument.
            Button play = Ui.Button("Play", panel.transform, "Ver el video", null, null);
            Ui.Button("Close", panel.transform, "Cerrar", test, nameof(FlexTest.ShowLanding));
            var display = Ui.Add<VideoDisplay>("Video", panel.transform);
            play.OnClick(display, nameof(VideoDisplay.PlayVideo), player);
            var displayPanel = display.GetComponent<PanelBase>();
            // The display's own PanelBase starts hidden, so the video view appears only after
            // Play.
            displayPanel.startsHidden = true;

            GameObject screen = Ui.Node("Screen", display.transform, typeof(RawImage), typeof(AspectRatioFitter), typeof(Button));
            // A tap on the picture calls ToggleButtons on the display.
            screen.GetComponent<Button>().OnClick(display, nameof(VideoDisplay.ToggleButtons));
            var slider = Ui.Add<Slider>("Slider", display.transform);
            // Every change of the slider's value goes to SetTime.
            slider.onValueChanged.Wire(display, nameof(VideoDisplay.SetTime));
            var buttons = RaceScene.Panel<PanelBase>("Buttons", display.transform);
            // Pause and Resume call the same method, with true and false.
            Ui.Button("Pause", buttons.transform, "Pausa", display, nameof(VideoDisplay.Pause), true);
            Ui.Button("Resume", buttons.transform, "Seguir", display, nameof(VideoDisplay.Pause), false);
            Ui.Button("Rewind", buttons.transform, "Desde el principio", display, nameof(VideoDisplay.Rewind));
            Ui.Button("Stop", buttons.transform, "Parar", display, nameof(VideoDisplay.Stop));
            // Follow starts on, and it is set before its listener is wired to AutoMoveSlider.
            var follow = Ui.Add<Toggle>("Follow", buttons.transform).Set("m_IsOn", true);
            follow.onValueChanged.Wire(display, nameof(VideoDisplay.AutoMoveSlider));

            // The display fades over 0.5 seconds, and its buttons panel hides after 3 idle
            // seconds.
            display.Set("rawImage", screen.GetComponent<RawImage>()).Set("fadeDuration", 0.5f)
                .Set("aspectRatioFitter", screen.GetComponent<AspectRatioFitter>()).Set("slider", slider).Set("panelBase", displayPanel)
                .Set("buttonsPanel", buttons).Set("autoHideButtonsDuration", 3f);
            return panel;
        }
    }
}
