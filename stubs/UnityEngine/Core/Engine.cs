// Stand-in for the Unity player's loop. Host-facing API (the host and the tests use it; the game never does):
//   Engine.RegisterScene(name, build)  a builder for a scene name; SceneManager.LoadScene calls it.
//   Engine.LoadScene(name)              loads a scene at once (the first scene of a run).
//   Engine.CreatePrefab(name)           a GameObject kept out of the scene: no messages, not found; Instantiate clones it.
//   Engine.Step(seconds)                one frame of that length, without sleeping (tests use a fixed step).
//   Engine.Run(beforeFrame)             frames in real time at Application.targetFrameRate until beforeFrame returns false
//                                       or Application.Quit is called.
//   Engine.Objects                      the live GameObjects of the scene, in creation order.
//   Engine.Reset()                      destroys everything and starts the clock again (between tests).
// Frame order: physics triggers, Start, Update, coroutines and invokes, LateUpdate, end-of-frame coroutines, destroys, scene loads.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<GameObject> pendingWake = new List<GameObject>();
        static readonly List<(Object target, float due)> pendingDestroy = new List<(Object, float)>();
        static readonly List<(string name, LoadSceneMode mode)> pendingLoads = new List<(string, LoadSceneMode)>();
        static int suspended;

        internal static readonly Scheduler Coroutines = new Scheduler();

        /// <summary>Engine parts that work every frame (physics, networking...), before Start and Update.</summary>
        internal static event Action FrameStarted;

        /// <summary>Engine parts that keep state between frames (input...) clear it here.</summary>
        internal static event Action Resetting;

        /// <summary>A scene's builder has run (its objects are awake): engine parts that wait for a load (networking) go on.</summary>
        internal static event Action<string> SceneLoaded;

        public static bool QuitRequested { get; internal set; }

        public static IReadOnlyList<GameObject> Objects { get { return SceneObjects().ToList(); } }

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        public static bool HasScene(string name) { return scenes.ContainsKey(name); }

        public static GameObject CreatePrefab(string name) { return new GameObject(name, true); }

        #region Scenes
        internal static void RequestLoad(string name, LoadSceneMode mode)
        {
            if (!scenes.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return;
            }
            pendingLoads.Add((name, mode));
        }

        public static void LoadScene(string name, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (!scenes.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' is not registered.");
                return;
            }
            if (mode == LoadSceneMode.Single)
                foreach (GameObject go in SceneObjects().Where(o => o.transform.parent == null && !o.keptOnLoad).ToList())
                    DestroyNow(go);
            Suspend();
            try
            {
                build();
            }
            finally
            {
                Resume();
            }
            SceneManager.activeSceneName = name;
            SceneLoaded?.Invoke(name);
        }
        #endregion

        #region Frames
        public static void Step(float seconds)
        {
            Time.Advance(seconds);
            FrameStarted?.Invoke();
            CallStarts();
            foreach (MonoBehaviour b in Behaviours())
                if (b.started && b.isActiveAndEnabled && !b.destroyed) Messages.Send(b, "Update");
            Coroutines.Resume(false);
            foreach (MonoBehaviour b in Behaviours())
                if (b.started && b.isActiveAndEnabled && !b.destroyed) Messages.Send(b, "LateUpdate");
            Coroutines.Resume(true);
            foreach (var d in pendingDestroy.Where(d => d.due <= Time.time).ToList())
            {
                pendingDestroy.Remove(d);
                DestroyNow(d.target);
            }
            foreach (var load in pendingLoads.ToList())
            {
                pendingLoads.Remove(load);
                LoadScene(load.name, load.mode);
            }
        }

        public static void Run(Func<bool> beforeFrame)
        {
            var clock = Stopwatch.StartNew();
            double last = 0;
            while (!QuitRequested && beforeFrame())
            {
                double frame = 1.0 / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
                double now = clock.Elapsed.TotalSeconds;
                if (now - last < frame) Thread.Sleep(TimeSpan.FromSeconds(frame - (now - last)));
                now = clock.Elapsed.TotalSeconds;
                Step((float)Math.Min(now - last, 0.25));
                last = now;
            }
        }

        static void CallStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (MonoBehaviour b in Behaviours())
                {
                    if (b.started || !b.awoken || !b.isActiveAndEnabled || b.destroyed) continue;
                    b.started = any = true;
                    Messages.Send(b, "Start");
                }
            }
        }

        static List<MonoBehaviour> Behaviours()
        {
            return SceneObjects().SelectMany(go => go.components).OfType<MonoBehaviour>().ToList();
        }

        public static void Reset()
        {
            foreach (GameObject go in objects.Where(o => o.transform.parent == null).ToList()) DestroyNow(go);
            objects.Clear();
            pendingWake.Clear();
            pendingDestroy.Clear();
            pendingLoads.Clear();
            Coroutines.Clear();
            suspended = 0;
            QuitRequested = false;
            Time.Reset();
            SceneManager.activeSceneName = "";
            Resetting?.Invoke();
        }
        #endregion

        #region Objects and messages
        internal static void Register(GameObject go) { objects.Add(go); }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            return objects.Where(go => !go.destroyed && !go.transform.root.gameObject.isPrefab);
        }

        internal static void Suspend() { suspended++; }

        /// <summary>Ends a build or clone: once nothing is building, the new objects wake (Awake, OnEnable).</summary>
        internal static void Resume()
        {
            if (--suspended > 0) return;
            var woken = pendingWake.ToList();
            pendingWake.Clear();
            foreach (GameObject go in woken) SyncSelf(go);
        }

        internal static void Added(Component component)
        {
            Cloner.Normalize(component);
            Sync(component.gameObject);
        }

        /// <summary>Brings the messages of an object and its children in line with their active state.</summary>
        internal static void Sync(GameObject root)
        {
            foreach (GameObject go in root.transform.Subtree().ToList())
            {
                if (suspended > 0) { if (!pendingWake.Contains(go)) pendingWake.Add(go); }
                else SyncSelf(go);
            }
        }

        static void SyncSelf(GameObject go)
        {
            foreach (Behaviour b in go.components.OfType<Behaviour>().ToList())
            {
                if (go.destroyed) return;
                if (b.destroyed) continue;
                if (go.activeInHierarchy)
                {
                    if (!b.awoken)
                    {
                        b.awoken = true;
                        (b as IEngineAwake)?.EngineAwake();
                        Messages.Send(b, "Awake");
                    }
                    CallOnEnable(b);
                }
                else
                {
                    CallOnDisable(b);
                    if (b is MonoBehaviour m) Coroutines.Stop(m, c => true);
                }
            }
        }

        internal static void CallOnEnable(Behaviour b)
        {
            if (suspended > 0 || !b.awoken || b.enableCalled || !b.enabled || b.destroyed || !b.gameObject.activeInHierarchy) return;
            b.enableCalled = true;
            Messages.Send(b, "OnEnable");
        }

        internal static void CallOnDisable(Behaviour b)
        {
            if (!b.enableCalled) return;
            b.enableCalled = false;
            Messages.Send(b, "OnDisable");
        }

        internal static void ScheduleDestroy(Object target, float delay) { pendingDestroy.Add((target, Time.time + delay)); }

        internal static void DestroyNow(Object target)
        {
            if (target == null) return;
            if (target is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            if (target is GameObject go)
            {
                List<GameObject> all = go.transform.Subtree().ToList();
                List<Behaviour> behaviours = all.SelectMany(o => o.components).OfType<Behaviour>().ToList();
                foreach (Behaviour b in behaviours) CallOnDisable(b);
                foreach (Behaviour b in behaviours)
                    if (b.awoken) Messages.Send(b, "OnDestroy");
                foreach (GameObject o in all)
                {
                    foreach (Component c in o.components) c.destroyed = true;
                    o.destroyed = true;
                    objects.Remove(o);
                }
                go.transform.Attach(null);
                return;
            }
            if (target is Component component)
            {
                if (component is Behaviour b)
                {
                    CallOnDisable(b);
                    if (b.awoken) Messages.Send(b, "OnDestroy");
                }
                component.destroyed = true;
                component.gameObject.components.Remove(component);
                return;
            }
            target.destroyed = true;
        }
        #endregion
    }

    /// <summary>An engine component that sets itself up when it wakes, just before the game's Awake (the engine's classes declare
    /// no Unity message, so that the game's subclasses can declare their own).</summary>
    internal interface IEngineAwake
    {
        void EngineAwake();
    }
}
