using System;
using Dorreria.Menu.Student;
using Framework.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Host.Scenes
{
    /// <summary>
    /// The student's menu: login with the user name, the password and the class code, then the search for the session; or
    /// registration (user name, name, e-mail, picture password, parent e-mail) and the modals that answer the save. Calls
    /// made while the web API is down are queued (offline gaming).
    /// </summary>
    public static class StudentMenuScene
    {
        public static void Build()
        {
            Managers.Build();
            RequestsManager.Instance.offlineGamingAvailable = true;
            Menus.Network();
            Menus.Starter();
            Transform canvas = Ui.Canvas("Canvas").transform;
            var menu = canvas.gameObject.AddComponent<StudentMenu>();
            PadScene.WifiLabel(canvas);

            var login = RaceScene.Panel<PanelBase>("Login", canvas);
            menu.Set("userInput", Menus.Input("User", login.transform)).Set("passwordInput", Menus.Input("Password", login.transform))
                .Set("codeInput", Menus.Input("Code", login.transform));
            Ui.Button("Enter", login.transform, "Entrar", menu, nameof(StudentMenu.Login));
            menu.loginPanel = login;
            menu.Set("firstPanel", login);
            Registration(canvas, menu);
            Menus.Dialog(canvas);
        }

        /// <summary>The registration panels, one after another from the login panel's Register button, and the two modals.</summary>
        static void Registration(Transform canvas, StudentMenu menu)
        {
            var user = RaceScene.Panel<RegistrationUserPanel>("User", canvas);
            var name = RaceScene.Panel<RegistrationNamePanel>("Name", canvas);
            var email = RaceScene.Panel<RegistrationEmailPanel>("Email", canvas);
            var password = RaceScene.Panel<RegistrationPasswordPanel>("Password", canvas);
            var parent = RaceScene.Panel<RegistrationParentEmailPanel>("Parent Email", password.transform);
            Next(menu.loginPanel, "Register", "Registrarse", user);

            user.Set("usernameInputField", Menus.Field("User", user)).Set("nextPanel", name).Set("inputfieldsOutline", Outlines(user))
                .Set("continueButton", Ui.Button("Continue", user.transform, "Continuar", user, nameof(RegistrationUserPanel.CheckUsername)));
            name.Set("nameInputField", Menus.Field("Name", name)).Set("lastnameInputField", Menus.Field("Lastname", name))
                .Set("inputfieldsOutline", Outlines(name)).Set("continueButton", Next(name, "Continue", "Continuar", email));
            email.Set("emailInputField", Menus.Field("Email", email)).Set("inputfieldsOutline", Outlines(email))
                .Set("continueButton", Next(email, "Continue", "Continuar", password));

            // The picture keyboard: each key's image stands for its index, and four slots show the keys tapped.
            Type digit = typeof(RegistrationPasswordPanel).GetNestedType("Digit", System.Reflection.BindingFlags.NonPublic);
            Array keyboard = Array.CreateInstance(digit, 9), slots = Array.CreateInstance(digit, 4);
            Transform keys = Ui.Node("Keys", password.transform).transform;
            for (int i = 0; i < keyboard.Length; i++)
            {
                Button key = Ui.Button("Key " + i, keys, "", null, null);
                key.OnClick(password, nameof(RegistrationPasswordPanel.SetPass), key.GetComponent<Image>());
                keyboard.SetValue(Activator.CreateInstance(digit).Set("image", key.GetComponent<Image>()).Set("value", i.ToString()), i);
            }
            for (int i = 0; i < slots.Length; i++)
                slots.SetValue(Activator.CreateInstance(digit).Set("image", Ui.Image("Slot " + (i + 1), password.transform)), i);
            Ui.Button("Clear", password.transform, "Borrar", password, nameof(RegistrationPasswordPanel.ClearPassword));
            password.Set("keyboard", keyboard).Set("passField", slots).Set("defaultSprite", Sprite.Create("Empty Slot"))
                .Set("continueButton", Ui.Button("Continue", password.transform, "Continuar", parent, nameof(PanelBase.Show), 0f));
            menu.registrationPasswordPanel = password;

            parent.Set("parentEmailInputField", Menus.Field("Email", parent))
                .Set("continueButton", Ui.Button("Save", parent.transform, "Guardar", parent, nameof(RegistrationParentEmailPanel.SaveStudent)));
            Ui.Button("No Email", parent.transform, "Sin correo", parent, nameof(RegistrationParentEmailPanel.NoEmail));

            // Saved: the window offers to join the game, over the class code that the search looks for.
            var saved = Ui.Node("Saved Modal", canvas).AddComponent<SavedModal>();
            var gel = RaceScene.Panel<PanelBase>("Gel", saved.transform);
            var code = RaceScene.Panel<RegistrationCodePanel>("Class", gel.transform, false);
            code.Set("codeInputField", Menus.Field("Code", code)).Set("inputfieldsOutline", Outlines(code))
                .Set("continueButton", Ui.Button("Continue", code.transform, "Continuar", gel, nameof(PanelBase.Hide), 0f));
            saved.panel = Modal<PanelBounced>("Window", saved.transform, "¡Te registraste!");
            saved.Set("gelPanel", gel);
            Ui.Button("Join", saved.panel.transform, "Unirse al juego", saved, nameof(SavedModal.JoinGame));

            // A refused login or registration: the server's message, translated.
            var failed = Ui.Node("Error Modal", canvas).AddComponent<SubscribeToRegistrationDelegate>();
            var errorGel = RaceScene.Panel<PanelBase>("Gel", failed.transform);
            failed.panel = Modal<ModifiablePanelBounced>("Window", failed.transform, "");
            failed.Set("gelPanel", errorGel);
            Ui.Button("Close", failed.panel.transform, "Cerrar", failed.panel, nameof(PanelAnimations.Hide), 0f).OnClick(errorGel, nameof(PanelBase.Hide), 0f);
        }

        /// <summary>A button that hides its panel and shows the next one.</summary>
        static Button Next(PanelBase panel, string name, string label, PanelBase next)
        {
            return Ui.Button(name, panel.transform, label, panel, nameof(PanelBase.Hide), 0f).OnClick(next, nameof(PanelBase.Show), 0f);
        }

        static Outline[] Outlines(PanelBase panel)
        {
            return panel.GetComponentsInChildren<Outline>(true);
        }

        /// <summary>A bouncing window, hidden until its event shows it, with a text.</summary>
        static T Modal<T>(string name, Transform parent, string text) where T : PanelAnimations
        {
            var window = Ui.Node(name, parent, typeof(CanvasGroup), typeof(T)).GetComponent<T>();
            window.startsHidden = true;
            Ui.Text("Message", window.transform, text);
            return window;
        }
    }
}
