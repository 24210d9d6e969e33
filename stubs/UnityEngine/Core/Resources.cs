// Stand-in for Unity's UnityEngine.Resources: Load answers from a registry that the host fills (Resources.Register).
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Resources
    {
        static readonly Dictionary<string, Object> registry = new Dictionary<string, Object>();

        /// <summary>Host-facing: makes an asset loadable under a path.</summary>
        public static void Register(string path, Object asset) { registry[path] = asset; }

        public static Object Load(string path) { return registry.TryGetValue(path, out Object asset) ? asset : null; }

        public static T Load<T>(string path) where T : Object
        {
            Object asset = Load(path);
            return asset is GameObject prefab && typeof(Component).IsAssignableFrom(typeof(T)) ? prefab.GetComponent<T>() : asset as T;
        }
    }
}
