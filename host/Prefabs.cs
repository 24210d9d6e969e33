using Dorreria;
using Dorreria.Games.Manager;
using Dorreria.Race;
using Framework.AIModels;
using Framework.Pooling;
using Framework.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The prefabs that the scenes share, made once per run as the project's prefab files would hold them (missing art is a
    /// blank placeholder).
    /// </summary>
    public static class Prefabs
    {
        static GameObject avatar, player, ship;

        /// <summary>The viking: animations, the label pivot above the head and the shadow.</summary>
        public static GameObject Avatar
        {
            get
            {
                if (avatar) return avatar;
                avatar = Engine.CreatePrefab("Avatar");
                avatar.AddComponent<Animation>();
                var dorreria = avatar.AddComponent<DorreriaAvatar>();
                dorreria.labelPivot = Child("LabelPivot", avatar.transform, new Vector3(0, 2.2f, 0));
                dorreria.shadowTransform = Child("Shadow", avatar.transform, Vector3.zero);
                dorreria.Set("dances", new[] { new AnimationClip { name = "Dance 01" }, new AnimationClip { name = "Dance 02" } });
                return avatar;
            }
        }

        /// <summary>A player: the networked PlayerController with its state machine and its avatar.</summary>
        public static GameObject Player
        {
            get
            {
                if (player) return player;
                player = Engine.CreatePrefab("Player");
                player.AddComponent<FSM>();
                player.AddComponent<PlayerController>().Set("avatarPrefab", Avatar);
                return player;
            }
        }

        /// <summary>A team's ship: pooled, with its crew's seats, the captain with the horn and the world-anchored energy bar.</summary>
        public static PoolManaged Ship
        {
            get
            {
                if (ship) return ship.GetComponent<PoolManaged>();
                ship = Engine.CreatePrefab("Ship");
                ship.tag = "Ship";
                ship.AddComponent<PoolManaged>();
                ship.AddComponent<AudioSource>().clip = AudioClip.Create("Oars", 1);
                ship.AddComponent<BoxCollider>().size = new Vector3(4, 4, 10);
                var sail = new GameObject("Sail", typeof(Renderer));
                sail.transform.SetParent(ship.transform, false);
                var captain = new GameObject("Captain", typeof(Animator), typeof(AudioSource));
                captain.transform.SetParent(ship.transform, false);
                var seats = new System.Collections.Generic.List<Transform>();
                for (int i = 0; i < 6; i++) seats.Add(Child("Seat " + (i + 1), ship.transform, new Vector3(i % 2 == 0 ? -1 : 1, 1, i / 2 * 2 - 2)));

                var canvas = new GameObject("Energy", typeof(Canvas), typeof(CanvasGroup));
                canvas.transform.SetParent(ship.transform, false);
                GameObject bar = Ui.Box("Bar", canvas.transform, 0, 0, 200, 24);
                Image fill = Ui.Image("Fill", bar.transform);
                var energy = canvas.AddComponent<EnergyBar>();
                energy.Set("bar", bar.transform).Set("barRect", fill.rectTransform).Set("barImg", fill)
                    .Set("canvas", canvas.GetComponent<CanvasGroup>()).Set("smooth", 0.25f).Set("offset", new Vector3(0, 6, 0));

                ship.AddComponent<Ship>().Set("sailRenderer", new[] { sail.GetComponent<Renderer>() }).Set("captainNPC", captain)
                    .Set("seats", seats).Set("bar", energy);
                return ship.GetComponent<PoolManaged>();
            }
        }

        /// <summary>A name label that follows a point of the world.</summary>
        public static TrackerLabel Label()
        {
            GameObject label = Engine.CreatePrefab("Label");
            label.AddComponent<RectTransform>();
            return label.AddComponent<TrackerLabel>().Set("label", Ui.Text("Name", label.transform, ""));
        }

        /// <summary>A pooled item of a list: an object with a RectTransform and a PoolManaged.</summary>
        public static GameObject Pooled(string name)
        {
            GameObject prefab = Engine.CreatePrefab(name);
            prefab.AddComponent<RectTransform>();
            prefab.AddComponent<PoolManaged>();
            return prefab;
        }

        /// <summary>The avatar that the UI shows in raw images, seen by a camera on its "Full" target.</summary>
        public static AvatarRenderer AvatarRenderer()
        {
            var go = new GameObject("Avatar Renderer");
            go.layer = LayerMask.NameToLayer("3D UI");
            Transform targets = Child("Targets", go.transform, Vector3.zero);
            Child("Full", targets, new Vector3(0, 1, 0)).localScale = new Vector3(1, 1, 3);
            var cameraObject = new GameObject("Avatar Camera", typeof(Camera), typeof(Framework.Gameplay.CineCam));
            cameraObject.transform.SetParent(go.transform, false);
            return go.AddComponent<AvatarRenderer>().Set("avatarPrefab", Avatar)
                .Set("cineCam", cameraObject.GetComponent<Framework.Gameplay.CineCam>()).Set("targetsRoot", targets);
        }

        public static Transform Child(string name, Transform parent, Vector3 localPosition)
        {
            var t = new GameObject(name).transform;
            t.SetParent(parent, false);
            t.localPosition = localPosition;
            return t;
        }
    }
}
