/*
 * Builds the student's pad scene by hand: a Pad canvas with PadCanvas, a Pad Manager, and a HUD
 * Selector holding the answer pad prefabs under "Pads". Each screen is a RaceScene panel under the
 * canvas (the race HUD sits under a HUD CanvasGroup), filled with child texts and images, then
 * handed by field name to the component that drives it. PadCanvas receives every screen at the
 * end, and its fade is the one LandingScene.Fade builds. UI prefabs come from Engine.CreatePrefab
 * with a RectTransform added, and the loot's 3D content is placed far below the rest.
 */
using Dorreria.Games.Pad;
using Framework.Avatar;
using Framework.Pooling;
using Framework.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Host.Scenes
{
    /// <summary>
    /// The student's pad, loaded over the game scene for the local player: the pad's screens for each state of the game,
    /// the answer pads of the exercises' mechanics, the feedback, the closet and the loot chest.
    /// </summary>
    public static partial class PadScene
    {
        /// <summary>
        /// The scene is registered under "HUDSelector", not under the class's own name.
        /// </summary>
        public const string Name = "HUDSelector";

        public static void Build()
        {
            // The canvas is a plain object created with a Canvas, not one made by Ui.Canvas.
            Transform canvas = new GameObject("Pad", typeof(Canvas)).transform;
            var pad = canvas.gameObject.AddComponent<PadCanvas>();
            var manager = new GameObject("Pad Manager").AddComponent<PadManager>();
            Transform pads = Ui.Node("Pads", canvas).transform;
            // HUDSelector gets the Pads node as its root and the answer pads as prefabs, eleven in
            // the order listed.
            new GameObject("HUD Selector").AddComponent<HUDSelector>().Set("root", pads).Set("_padPrefabs", new AnswerPanel[]
            {
                MultipleChoice<MultipleChoiceAnswerPanel>("Multiple Choice", "MultipleChoice"), MultipleChoiceImage(), FindObject(),
                CalculatorBasic(), CalculatorComplete(), CalculatorFractions(), CalculatorFractionsImages(), MathChoice(),
                DragAndDropCards(), DragAndDropClassify(), DragAndDropClassifyImage()
            });

            var hud = Ui.Add<CanvasGroup>("HUD", canvas);
            var lobby = RaceScene.Panel<LobbyPadPanel>("Lobby", canvas);
            // The closet is told its lobby, and the lobby is later told its closet, so the two
            // reference each other.
            var closet = Closet(canvas).Set("lobbyPanel", lobby);
            Text coins = Ui.Text("Coins", lobby.transform, "");
            // CoinsLabel gets the same text that the lobby uses as its coin count label.
            coins.gameObject.AddComponent<CoinsLabel>().coinsLabel = coins;
            lobby.Set("avatarRawImage", Ui.Add<RawImage>("Avatar", lobby.transform)).Set("userLabel", Ui.Text("User", lobby.transform, ""))
                .Set("themeLabel", Ui.Text("Lesson", lobby.transform, "")).Set("portraitBackground", Ui.Image("Portrait", lobby.transform))
                .Set("codeLabel", Ui.Text("Code", lobby.transform, "")).Set("coinCountLabel", coins)
                .Set("customizationPanel", closet);
            Ui.Button("Closet", lobby.transform, "Vestuario", lobby, nameof(LobbyPadPanel.ShowCustomizationPanel));
            // The avatar that the pad shows (the game scene's renderer) takes the account's skin at each login.
            AvatarRenderer.Instance.Avatar.gameObject.AddComponent<LoadAvatarSkin>();

            var countdown = RaceScene.Panel<CountdownPadPanel>("Countdown", canvas);
            var numbers = new PanelBase[3];
            // numbers[0] shows "1" and numbers[2] shows "3"; Lets Go is a separate panel beside
            // them.
            for (int i = 0; i < numbers.Length; i++)
            {
                numbers[i] = RaceScene.Panel<PanelBase>("Number " + (i + 1), countdown.transform);
                Ui.Text("Text", numbers[i].transform, (i + 1).ToString());
            }
            var letsGo = RaceScene.Panel<PanelBase>("Lets Go", countdown.transform);
            Ui.Text("Text", letsGo.transform, "¡Vamos!");
            countdown.Set("letsGo", letsGo).Set("numbers", numbers).Set("background", RaceScene.Panel<PanelBase>("Background", countdown.transform))
                .Set("banner", Ui.Image("Banner", countdown.transform))
                .Set("lessonTitle", Ui.Text("Lesson", countdown.transform, ""));

            // The race panel sits under the hud CanvasGroup, and both are handed to the manager.
            var hudPanel = RaceScene.Panel<HUDPadPanel>("Race", hud.transform);
            var bubble = Ui.Image("Bubble", hudPanel.transform);
            // The speech bubble gets its own AudioSource.
            bubble.gameObject.AddComponent<AudioSource>();
            hudPanel.Set("titleLabel", Ui.Text("Lesson", hudPanel.transform, "")).Set("background", Ui.Image("Background", hudPanel.transform))
                .Set("bannerBackground", Ui.Image("Banner", hudPanel.transform)).Set("textBubble", bubble)
                .Set("textBubbleLabel", Ui.Text("Text", bubble.transform, ""));

            var feedback = RaceScene.Panel<FeedbackPanel>("Feedback", canvas);
            feedback.gameObject.AddComponent<AudioSource>();
            // The two arrays pair by index: 0 is the positive background with the "Right" clip,
            // and 1 is the negative background with "Wrong".
            feedback.Set("avatarRawImage", Ui.Add<RawImage>("Avatar", feedback.transform))
                .Set("backgrounds", new[] { Ui.Image("Positive", feedback.transform), Ui.Image("Negative", feedback.transform) })
                .Set("sfx", new[] { AudioClip.Create("Right", 1), AudioClip.Create("Wrong", 1) })
                .Set("titleLabel", Ui.Text("Title", feedback.transform, "")).Set("messageLabel", Ui.Text("Message", feedback.transform, ""))
                .Set("rightAnswerLabel", Ui.Text("Right Answer", feedback.transform, "")).Set("gemCounterLabel", Ui.Text("Gems", feedback.transform, ""))
                .Set("panel", RaceScene.Panel<PanelBase>("Window", feedback.transform));
            var freeze = RaceScene.Panel<PanelBase>("Freeze", canvas);
            Ui.Text("Text", freeze.transform, "¡Más despacio! Lee con calma cada pregunta.");
            // freezePanel is assigned as a field on the manager that the Set chain returns.
            manager.Set("feedbackPanel", feedback).Set("hudPanel", hudPanel).Set("hud", hud).freezePanel = freeze;
            var left = Screen("Return", canvas, "");
            // The Return screen's label is found among its children, inactive ones included.
            manager.Set("returnPanel", left).Set("returnLabel", left.GetComponentInChildren<Text>(true));

            var end = RaceScene.Panel<GameEndPanel>("End", canvas);
            // Titles, backgrounds and banners share one index order: Victory, Tie, Defeat.
            end.Set("avatarRawImage", Ui.Add<RawImage>("Avatar", end.transform)).Set("panel", RaceScene.Panel<PanelBase>("Window", end.transform, false))
                .Set("gemCountLabel", Ui.Text("Gems", end.transform, ""))
                .Set("titles", new[] { Title("Victory", end, "¡Ganaron!"), Title("Tie", end, "¡Empate!"), Title("Defeat", end, "¡Buen intento!") })
                .Set("backgrounds", new[] { Ui.Image("Victory Background", end.transform), Ui.Image("Tie Background", end.transform), Ui.Image("Defeat Background", end.transform) })
                .Set("banners", new[] { Ui.Image("Victory Banner", end.transform), Ui.Image("Tie Banner", end.transform), Ui.Image("Defeat Banner", end.transform) });

            var simulation = RaceScene.Panel<SimulationPadPanel>("Simulation", canvas);
            simulation.Set("dropdown", Ui.Add<Dropdown>("States", simulation.transform));
            ArView(lobby);
            WifiLabel(canvas);

            // The fade built here also creates its own Loader prefab, as in the landing scene.
            pad.Set("fadePanel", LandingScene.Fade(canvas)).Set("lobbyPanel", lobby).Set("customizationPanel", closet)
                .Set("introPanel", Screen("Intro", canvas, "¡Prepárate para zarpar!")).Set("countdownPanel", countdown).Set("hudPanel", hudPanel)
                .Set("pausePanel", Screen("Pause", canvas, "Juego en pausa")).Set("gameEndPanel", end).Set("lootPanel", Loot(canvas))
                .Set("genericBottleNeckPanel", Screen("Waiting", canvas, "Esperando al profesor...")).Set("feedBackPanel", feedback)
                .Set("freezePanel", freeze).Set("simulationPanel", simulation).Set("hud", hud);
        }

        static PanelBase Screen(string name, Transform canvas, string text)
        {
            // A screen is a panel holding one child named "Text", which is why "Text" alone never
            // names a unique object here.
            var panel = RaceScene.Panel<PanelBase>(name, canvas);
            Ui.Text("Text", panel.transform, text);
            return panel;
        }

        static Image Title(string name, PanelBase parent, string text)
        {
            Image title = Ui.Image(name, parent.transform);
            Ui.Text("Text", title.transform, text);
            return title;
        }

        /// <summary>A multiple choice pad of the mechanic's panel class: the question and four answer buttons.</summary>
        static T MultipleChoice<T>(string name, string mechanic) where T : MultipleChoiceAnswerPanel
        {
            // Each pad prefab gets a RectTransform, the mechanic's panel class and its mechanic
            // name.
            GameObject prefab = Engine.CreatePrefab(name);
            prefab.AddComponent<RectTransform>();
            var panel = prefab.AddComponent<T>();
            panel.Set("_mechanic", mechanic);
            panel.sentence = Ui.Text("Question", prefab.transform, "");
            // There are four answers. Each button's click passes its own label to SelectAnswer.
            panel.answers = new MultipleChoiceAnswerPanel.Answer[4];
            for (int i = 0; i < panel.answers.Length; i++)
            {
                Button button = Ui.Button("Answer " + (i + 1), prefab.transform, "", null, null);
                Text label = button.GetComponentInChildren<Text>(true);
                button.OnClick(panel, nameof(MultipleChoiceAnswerPanel.SelectAnswer), label);
                // Each Answer keeps the button, its Image, the label and that image's starting
                // sprite.
                panel.answers[i] = new MultipleChoiceAnswerPanel.Answer(button, button.GetComponent<Image>(), label, button.GetComponent<Image>().sprite);
            }
            panel.Set("wrongSprite", Sprite.Create("Wrong"));
            return panel;
        }

        /// <summary>The closet: buttons for the variations of a feature, bought with coins, and the colour picker.</summary>
        static AvatarCustomizationPanel Closet(Transform canvas)
        {
            var closet = RaceScene.Panel<AvatarCustomizationPanel>("Closet", canvas);
            // The item prefab that the closet copies for each variation: the button, with child
            // nodes for the locked state and price, highlight, icon, bought, equipped and
            // disabled.
            GameObject button = Engine.CreatePrefab("Item");
            button.AddComponent<RectTransform>();
            button.AddComponent<Image>();
            button.AddComponent<Button>();
            var item = button.AddComponent<CustomizationButton>();
            item.lockedObject = Ui.Node("Locked", button.transform);
            item.priceText = Ui.Text("Price", item.lockedObject.transform, "");
            item.hightlightObject = Ui.Node("Highlight", button.transform);
            item.icon = Ui.Image("Icon", button.transform);
            item.icon.material = new Material((Shader)null);
            item.boughtObject = Ui.Node("Bought", button.transform);
            item.equipedObject = Ui.Node("Equipped", button.transform);
            item.disabledMask = Ui.Node("Disabled", button.transform);

            // The colour picker copies the Swatch prefab into its Hues and Shades roots.
            var picker = RaceScene.Panel<ColorPickerPanel>("Colors", closet.transform);
            GameObject swatch = Engine.CreatePrefab("Swatch");
            swatch.AddComponent<RectTransform>();
            swatch.AddComponent<Image>();
            swatch.AddComponent<Button>();
            Ui.Image("Color", swatch.transform);
            picker.Set("colorButtonPrefab", swatch);
            picker.buttonSprite = Sprite.Create("Swatch");
            picker.hueButtonsRoot = Ui.Node("Hues", picker.transform).transform;
            picker.satLightButtonsRoot = Ui.Node("Shades", picker.transform).transform;

            // Variation 1 of each feature, which the default avatar wears, is free.
            var items = new AvatarCustomizationPanel.Item[6];
            // i / 3 is the feature and i % 3 the variation: i = 0..2 is feature 0 and i = 3..5 is
            // feature 1. Prices go 50, 0, 100 by variation, so i = 4 is feature 1, variation 1,
            // price 0.
            for (int i = 0; i < items.Length; i++)
                items[i] = new AvatarCustomizationPanel.Item { feature = i / 3, variation = i % 3, price = new[] { 50, 0, 100 }[i % 3], icon = Sprite.Create("Item " + i), mask = Sprite.Create("Mask " + i) };
            closet.Set("items", items).Set("buttonPrefab", button).Set("buttonsRoot", Ui.Node("Items", closet.transform).transform).Set("colorPicker", picker);
            // The Hair and Clothes buttons pass feature numbers 0 and 1, which match the items'
            // feature values.
            Ui.Button("Hair", closet.transform, "Pelo", closet, nameof(AvatarCustomizationPanel.SelectFeature), 0);
            Ui.Button("Clothes", closet.transform, "Ropa", closet, nameof(AvatarCustomizationPanel.SelectFeature), 1);
            Ui.Button("Close", closet.transform, "Listo", closet, nameof(AvatarCustomizationPanel.Close));
            return closet;
        }

        /// <summary>The loot chest: a 3D chest that opens after a few taps and gems to pick before the timer ends.</summary>
        static LootPanel Loot(Transform canvas)
        {
            var loot = RaceScene.Panel<LootPanel>("Loot", canvas);
            loot.gameObject.AddComponent<AudioSource>();
            var scene = new GameObject("Loot Scene");
            // The loot scene sits at y = −500, apart from the other content.
            scene.transform.position = new Vector3(0, -500, 0);
            var camera = new GameObject("Loot Camera", typeof(Camera)).GetComponent<Camera>();
            camera.transform.SetParent(scene.transform, false);
            // The camera and the chest are children of the loot scene. The camera sits 4 units
            // behind the chest's origin and 1 unit above it.
            camera.transform.localPosition = new Vector3(0, 1, -4);
            var chest = new GameObject("Chest", typeof(BoxCollider), typeof(Animator)).AddComponent<Chest>();
            chest.transform.SetParent(scene.transform, false);
            // The gems' spawn point is 1 unit above the chest.
            chest.lootSpawnPoint = Prefabs.Child("Spawn", chest.transform, new Vector3(0, 1, 0));
            chest.Set("animator", chest.GetComponent<Animator>());
            GameObject gem = Engine.CreatePrefab("Gem");
            gem.tag = "Collectible";
            gem.AddComponent<PoolManaged>();
            // The gem prefab is tagged "Collectible", managed by the pool, and given a sphere
            // collider of radius 0.3 and a Gem component.
            gem.AddComponent<SphereCollider>().radius = 0.3f;
            gem.AddComponent<Gem>();

            var timer = Ui.Add<Slider>("Timer", loot.transform);
            timer.gameObject.AddComponent<AudioSource>();
            // Continue calls the loot panel's Hide with 0. The hit, pickup and gem effects are
            // given as pooled prefabs.
            loot.Set("lootScene", scene).Set("lootCamera", camera).Set("chest", chest).Set("targetRawImage", Ui.Add<RawImage>("View", loot.transform))
                .Set("timerSlider", timer).Set("continueButton", Ui.Button("Continue", loot.transform, "Continuar", loot, nameof(PanelBase.Hide), 0f))
                .Set("hitFXPrefab", Prefabs.Pooled("Hit").GetComponent<PoolManaged>()).Set("gemPrefab", gem.GetComponent<PoolManaged>())
                .Set("pickupFXPrefab", Prefabs.Pooled("Pickup").GetComponent<PoolManaged>()).Set("lootPrice", Ui.Text("Gems", loot.transform, ""))
                .Set("gemsMask", (LayerMask)1);
            return loot;
        }
    }
}
