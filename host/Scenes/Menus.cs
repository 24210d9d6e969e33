using Dorreria;
using Dorreria.Networking;
using Framework.UI;
using Framework.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Host.Scenes
{
    /// <summary>What the two menu scenes share: the network object (kept across scenes), the game starter and the dialog.</summary>
    public static class Menus
    {
        /// <summary>
        /// The network manager with its match maker, which finds or announces the class session over the LAN or, when
        /// GAME_NETWORK_MODE is Internet, through the matchmaker.
        /// </summary>
        public static void Network()
        {
            var network = new GameObject("Network", typeof(PlayerNetwork), typeof(MatchMaker));
            var matchMaker = network.GetComponent<MatchMaker>().Set("games", new System.Collections.Generic.List<GameInfo> { Assets.Race });
            if (System.Enum.TryParse(System.Environment.GetEnvironmentVariable("GAME_NETWORK_MODE"), true, out MatchMaker.EMode mode))
                matchMaker.mode = mode;
        }

        public static void Starter()
        {
            new GameObject("Game Starter").AddComponent<GameStarter>().Set("_gameInfo", Assets.Race);
        }

        /// <summary>The dialog that shows the texts by code, with its accept and close buttons.</summary>
        public static void Dialog(Transform canvas)
        {
            var panel = RaceScene.Panel<PanelBase>("Dialog", canvas);
            var dialog = new GameObject("Dialog Manager").AddComponent<DialogManager>();
            dialog.Set("panel", panel).Set("message", Ui.Text("Message", panel.transform, ""));
            Ui.Button("Accept", panel.transform, "Aceptar", dialog, nameof(DialogManager.Accept));
            Ui.Button("Close", panel.transform, "Cerrar", dialog, nameof(DialogManager.Close));
        }

        public static InputField Input(string name, Transform parent)
        {
            return Ui.Add<InputField>(name, parent);
        }

        /// <summary>A registration input, outlined while it has the focus; each change calls its panel's InputFieldChanged.</summary>
        public static InputField Field(string name, PanelBase panel)
        {
            InputField field = Input(name, panel.transform);
            field.gameObject.AddComponent<Outline>();
            field.onValueChanged.Wire(panel, "InputFieldChanged");
            return field;
        }
    }
}
