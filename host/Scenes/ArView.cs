using Dorreria.Games.Pad;
using Dorreria.Networking;
using UnityEngine;
using UnityEngine.UI;

namespace Host.Scenes
{
    public static partial class PadScene
    {
        /// <summary>
        /// The avatar's AR view beside the closet: the lobby's AR button (with the AR check) opens the view, whose AR camera
        /// (the engine's camera, no AR session) looks at the placement indicator; Place puts the avatar there, Close ends the view.
        /// </summary>
        static void ArView(LobbyPadPanel lobby)
        {
            GameObject prefab = Engine.CreatePrefab("AR View");
            prefab.transform.position = new Vector3(0, 500, 0);
            var placement = prefab.AddComponent<AvatarARPlacement>();
            var camera = new GameObject("AR Camera", typeof(Camera));
            camera.transform.SetParent(prefab.transform, false);
            camera.transform.localPosition = new Vector3(0, 1.5f, 0);
            placement.Set("arCamera", camera.GetComponent<Camera>()).placementIndicator = Prefabs.Child("Placement Indicator", prefab.transform, new Vector3(0, 0, 2)).gameObject;

            var view = new GameObject("AR View Loader").AddComponent<ViewScene>();
            view.prefab = prefab;
            Transform controls = new GameObject("Controls", typeof(Canvas)).transform;
            controls.SetParent(prefab.transform, false);
            Ui.Button("Place", controls, "Colocar", placement, nameof(AvatarARPlacement.PlaceAvatar));
            Ui.Button("Close", controls, "Cerrar", view, nameof(ViewScene.Close));
            Ui.Button("AR", lobby.transform, "Realidad aumentada", view, nameof(ViewScene.Open)).gameObject.AddComponent<ARAvailability>();
        }

        /// <summary>Plays the part of the scene that the view is: loaded over the pad on Open, unloaded (destroyed) on Close.</summary>
        public class ViewScene : MonoBehaviour
        {
            public GameObject prefab;
            GameObject view;

            public void Open()
            {
                if (!view) view = Instantiate(prefab);
            }

            public void Close()
            {
                Destroy(view);
            }
        }

        /// <summary>The Wi-Fi name with its icon, online or offline, polled every second.</summary>
        public static void WifiLabel(Transform parent)
        {
            var wifi = Ui.Add<WIFILabel>("WIFI", parent);
            wifi.Set("wifiImage", Ui.Image("Icon", wifi.transform)).Set("onlineIcon", Sprite.Create("Wi-Fi")).Set("offlineIcon", Sprite.Create("No Wi-Fi"))
                .Set("offlineColor", new Color(0.5f, 0.5f, 0.5f, 1f)).Set("refreshTime", 1f);
        }
    }
}
