/*
 * Assembles the teacher's menu scene in code: shared managers, network and starter menus, then a
 * canvas carrying the TeacherMenu and its panels. The flow runs login, groups, lessons, level and
 * start, with registration branching off login and leading back to it. Panels are built from the
 * end backwards because each Continue or Register button must be handed the panel it shows.
 * Settings, the pressed effect and the dialog come last, after every button they look up exists.
 */
using Dorreria.Menu.Teacher;
using Framework.Pooling;
using Framework.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Host.Scenes
{
    /// <summary>
    /// The teacher's menu: login, the group (class), the lesson in three columns (subject, grade, lesson), the level, and
    /// the start of the class session.
    /// </summary>
    public static class TeacherMenuScene
    {
        public static void Build()
        {
            Managers.Build();
            Menus.Network();
            Menus.Starter();
            Transform canvas = Ui.Canvas("Canvas").transform;
            var menu = canvas.gameObject.AddComponent<TeacherMenu>();

            var login = RaceScene.Panel<PanelBase>("Login", canvas);
            menu.Set("emailInput", Menus.Input("Email", login.transform)).Set("passwordInput", Menus.Input("Password", login.transform));
            Ui.Button("Enter", login.transform, "Entrar", menu, nameof(TeacherMenu.Login));
            // Registration builds both registration panels and returns the first, the username
            // panel, which Register shows.
            Ui.Button("Register", login.transform, "Registrarse", menu, nameof(TeacherMenu.ShowOtherPanel), Registration(canvas, menu, login));

            // Level comes before lessons and lessons before groups, since each Continue button is
            // given the next panel.
            var level = RaceScene.Panel<ChooseLevelPanel>("Level", canvas);
            var lessons = LessonsPanel(canvas, menu, level);

            var groups = RaceScene.Panel<TeacherChooseGroupPanel>("Groups", canvas);
            var dropdown = Ui.Add<Dropdown>("Group", groups.transform);
            dropdown.Set("m_CaptionText", Ui.Text("Caption", dropdown.transform, ""));
            // Each change calls the group panel's DropdownValueChanged with the dropdown itself as
            // argument.
            dropdown.onValueChanged.Wire(groups, nameof(TeacherChooseGroupPanel.DropdownValueChanged), dropdown);
            groups.Set("groupsDropdown", dropdown).Set("placeHolder", Ui.Node("Place Holder", groups.transform))
                .Set("continueButton", Ui.Button("Continue", groups.transform, "Continuar", menu, nameof(TeacherMenu.ShowOtherPanel), lessons));

            var slider = Ui.Add<Slider>("Slider", level.transform);
            // The slider runs over whole numbers up to 3, matching the four level buttons.
            slider.Set("m_MaxValue", 3f).Set("m_WholeNumbers", true);
            slider.onValueChanged.Wire(level, nameof(ChooseLevelPanel.ChangeValue));
            var levelButtons = new Button[4];
            for (int i = 0; i < levelButtons.Length; i++)
                levelButtons[i] = Ui.Button("Level " + i, level.transform, i == 0 ? "Todos" : "Nivel " + i, level, nameof(ChooseLevelPanel.ChangeValue), i);
            level.Set("levelSlider", slider).Set("levelButtons", levelButtons);
            // Start calls the lessons panel's StartGame, not the level panel's.
            Ui.Button("Start", level.transform, "Comenzar", lessons, nameof(ChooseLessonPanel.StartGame));

            menu.Set("game", Assets.Race).Set("firstPanel", login).Set("groupsPanel", groups);
            Settings(canvas);
            // Paths are relative to the canvas, panel then button; a path that finds nothing makes
            // Find return null, and the effect cannot be added.
            Pressed(canvas, "Login/Enter", "Groups/Continue", "Lessons/Continue", "Level/Start");
            Menus.Dialog(canvas);
        }

        /// <summary>
        /// The teacher's registration: name and e-mail, then a code and a password, whose Continue saves the teacher; the save
        /// leads on to the login.
        /// </summary>
        static PanelBase Registration(Transform canvas, TeacherMenu menu, PanelBase login)
        {
            // The code panel is built first so the username panel's Continue can be handed it.
            var code = RaceScene.Panel<TeacherRegistrationCodePanel>("RegistrationCode", canvas);
            InputField codeInput = Menus.Field("Code", code), password = Menus.Field("Password", code);
            // Its Continue calls SaveTeacher on the RequestsManager instance, and login is the
            // panel named as next.
            code.Set("codeInputField", codeInput).Set("passwordInputField", password).Set("nextPanel", login)
                .Set("inputfieldsOutline", new[] { codeInput.GetComponent<Outline>(), password.GetComponent<Outline>() })
                .Set("continueButton", Ui.Button("Continue", code.transform, "Continuar", RequestsManager.Instance, nameof(RequestsManager.SaveTeacher)));

            var user = RaceScene.Panel<TeacherRegistrationUsernamePanel>("Registration", canvas);
            InputField name = Menus.Field("Name", user), email = Menus.Field("Email", user);
            // The outlines are read from the two fields that Menus.Field returned.
            user.Set("nameInputField", name).Set("emailInputField", email)
                .Set("inputfieldsOutline", new[] { name.GetComponent<Outline>(), email.GetComponent<Outline>() })
                .Set("continueButton", Ui.Button("Continue", user.transform, "Continuar", menu, nameof(TeacherMenu.ShowOtherPanel), code));
            return user;
        }

        /// <summary>The lesson panel: three columns of tiles, each column filtering the next, and the lesson's information.</summary>
        static ChooseLessonPanel LessonsPanel(Transform canvas, TeacherMenu menu, PanelBase level)
        {
            var panel = RaceScene.Panel<ChooseLessonPanel>("Lessons", canvas);
            var info = RaceScene.Panel<PanelBase>("Info", panel.transform);
            panel.Set("continueButton", Ui.Button("Continue", panel.transform, "Continuar", menu, nameof(TeacherMenu.ShowOtherPanel), level))
                .Set("infoModal", info).Set("infoGel", RaceScene.Panel<PanelBase>("Gel", panel.transform)).Set("chooseLevelPanel", level)
                .Set("lessonLabel", Ui.Text("Lesson", info.transform, "")).Set("objectiveLabel", Ui.Text("Objective", info.transform, ""))
                .Set("subjectLabel", Ui.Text("Subject", info.transform, ""));
            Ui.Button("Close", info.transform, "Cerrar", panel, nameof(ChooseLessonPanel.HideInfo));
            // Subjects and Grades key and label by one parameter with no sub label; Titles keys by
            // KEY, labels by TITLE and shows AXIS beneath; the numbers 1 to 3 give each column's
            // place.
            panel.Set("first", Column(panel, "Subjects", 1, Lesson.Param.SUBJECT, Lesson.Param.SUBJECT, Lesson.Param.NONE))
                .Set("second", Column(panel, "Grades", 2, Lesson.Param.GRADE, Lesson.Param.GRADE, Lesson.Param.NONE))
                .Set("third", Column(panel, "Titles", 3, Lesson.Param.KEY, Lesson.Param.TITLE, Lesson.Param.AXIS));
            // Collapsible finds the Titles node by name, so it must run after Column has created
            // it.
            Collapsible(panel, "Titles");
            return panel;
        }

        /// <summary>
        /// The settings button and its popup: a field per settings variable, Save, Load and Delete through the file browser,
        /// which asks the confirmation panel before an overwrite or a delete.
        /// </summary>
        static void Settings(Transform canvas)
        {
            GameObject field = Engine.CreatePrefab("VariableField");
            field.AddComponent<RectTransform>();
            // A variable field offers both a text input and a toggle.
            field.AddComponent<VariableField>().Set("nameLabel", Ui.Text("Name", field.transform, ""))
                .Set("valueInput", Menus.Input("Value", field.transform)).Set("valueToggle", Ui.Add<Toggle>("Toggle", field.transform));

            var settings = RaceScene.Panel<GameSettingsPanel>("GameSettings", canvas);
            // The settings button sits on the canvas itself, outside the popup, and calls Show
            // with 0.
            Ui.Button("Settings", canvas, "Ajustes", settings, nameof(PanelBase.Show), 0f);
            Ui.Button("Save", settings.transform, "Guardar", settings, nameof(GameSettingsPanel.Save));
            Ui.Button("Load", settings.transform, "Cargar", settings, nameof(GameSettingsPanel.Load));
            Ui.Button("Delete", settings.transform, "Borrar", settings, nameof(GameSettingsPanel.Delete));
            Ui.Button("Close", settings.transform, "Cerrar", settings, nameof(PanelBase.Hide), 0f);

            var browser = RaceScene.Panel<FileBrowserPanel>("FileBrowser", canvas);
            browser.titleLabel = Ui.Text("Title", browser.transform, "");
            browser.contentRoot = Ui.Node("Files", browser.transform).transform;
            browser.fileButtonPrefab = Engine.CreatePrefab("FileButton");
            browser.fileButtonPrefab.AddComponent<RectTransform>();
            // The file button prefab carries a plain button with no click target.
            Ui.Button("Button", browser.fileButtonPrefab.transform, "", null, null);
            browser.filenameInputField = Menus.Input("FileName", browser.transform);
            browser.filenameInputField.onEndEdit.Wire(browser, nameof(FileBrowserPanel.OnEndEdit));
            browser.actionButton = Ui.Button("Action", browser.transform, "", browser, nameof(FileBrowserPanel.ConfirmAction));
            Ui.Button("Close", browser.transform, "Cerrar", browser, nameof(PanelBase.Hide), 0f);
            settings.Set("variableFieldPrefab", field).Set("contentRoot", Ui.Node("Variables", settings.transform).transform)
                .Set("fileBrowserPanel", browser);

            // The confirmation panel belongs to the browser: Yes runs the browser's ExecuteAction,
            // and No only hides the confirmation.
            var confirmation = RaceScene.Panel<ConfirmationPanel>("Confirmation", canvas);
            confirmation.title = Ui.Text("Title", confirmation.transform, "");
            browser.confirmationPanel = confirmation;
            Ui.Button("Yes", confirmation.transform, "Sí", browser, nameof(FileBrowserPanel.ExecuteAction));
            Ui.Button("No", confirmation.transform, "No", confirmation, nameof(PanelBase.Hide), 0f);
        }

        /// <summary>A column as a collapsible group: its header toggle folds the group's height to zero and back, turning the arrow.</summary>
        static void Collapsible(ChooseLessonPanel panel, string column)
        {
            var group = (RectTransform)panel.transform.Find(column);
            // Centred anchors make sizeDelta the group's full size, 320 by 480.
            group.anchorMin = group.anchorMax = new Vector2(0.5f, 0.5f);
            group.sizeDelta = new Vector2(320, 480);
            // The offset 280 equals 240, half the group's height, plus 30, half the header's
            // height of 60.
            GameObject header = Ui.Box(column + " Toggle", panel.transform, 0, 280, 320, 60, typeof(Image), typeof(Toggle));
            // The header stays inactive while its component is configured and is activated at the
            // end, so Unity runs the MiniGameToggle's Awake and OnEnable with all its fields set.
            header.SetActive(false);
            var toggle = header.GetComponent<Toggle>();
            // isOn is set before the listener is wired, so this first value never calls
            // ToggleGroup.
            toggle.isOn = true;
            var mini = header.AddComponent<MiniGameToggle>();
            mini.toggle = toggle;
            mini.batchGroup = group;
            mini.icon = Ui.Image("Arrow", header.transform).rectTransform;
            mini.backgroundImage = header.GetComponent<Image>();
            mini.activeColor = Color.white;
            mini.inactiveColor = new Color(0.5f, 0.5f, 0.5f, 1f);
            toggle.onValueChanged.Wire(mini, nameof(MiniGameToggle.ToggleGroup));
            header.SetActive(true);
        }

        /// <summary>The main buttons: the label moves down while the button is pressed.</summary>
        static void Pressed(Transform canvas, params string[] buttons)
        {
            foreach (string path in buttons)
            {
                Transform button = canvas.Find(path);
                var effect = button.gameObject.AddComponent<PressedEffect>();
                // The label is looked up as the button's child named after the button with Label
                // appended, as in EnterLabel for Enter; while pressed it moves 6 down.
                effect.targetTransform = (RectTransform)button.Find(button.name + "Label");
                effect.to = new Vector3(0, -6, 0);
            }
        }

        /// <summary>One column: its tiles' prefab (a button that chooses the tile, another that shows the lesson's information).</summary>
        static object Column(ChooseLessonPanel panel, string name, int column, Lesson.Param key, Lesson.Param label, Lesson.Param subLabel)
        {
            // The tile is pooled, and its PoolManaged becomes the column's prefab.
            GameObject tile = Prefabs.Pooled(name + " Tile");
            var item = tile.AddComponent<ThemePanelItem>();
            item.Set("column", column).Set("label", Ui.Text("Label", tile.transform, "")).Set("subLabel", Ui.Text("Sub Label", tile.transform, ""))
                .Set("highlight", Ui.Node("Highlight", tile.transform));
            Ui.Button("Choose", tile.transform, "", item, nameof(ThemePanelItem.Choose));
            Ui.Button("Info", tile.transform, "i", item, nameof(ThemePanelItem.ShowInfo));

            // ChooseLessonPanel's Column type is nested and non-public, so it is created by
            // reflection and handed back as object; if the name were not found, CreateInstance
            // would throw on the null type.
            object value = System.Activator.CreateInstance(typeof(ChooseLessonPanel).GetNestedType("Column", System.Reflection.BindingFlags.NonPublic));
            // Every column sorts by ORDER and spawns into a node named after it, the node that
            // Collapsible later finds.
            value.Set("key", key).Set("labelType", label).Set("subLabelType", subLabel).Set("sort", Lesson.Param.ORDER)
                .Set("container", Ui.Node(name, panel.transform).transform).Set("prefab", tile.GetComponent<PoolManaged>());
            return value;
        }
    }
}
