using Dorreria.Menu.Student;
using Framework.UI;
using UnityEngine;

namespace Host.Scenes
{
    /// <summary>The student's menu: login with the user name, the password and the class code, then the search for the session.</summary>
    public static class StudentMenuScene
    {
        public static void Build()
        {
            Managers.Build();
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
            Menus.Dialog(canvas);
        }
    }
}
