// Stand-in for Unity's UnityEngine.Resources: Load answers from a registry that the host fills (Resources.Register), and, as
// Unity does for the files of a Resources folder, gives the text files of the program's Resources folder as TextAssets.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public sealed class Resources
    {
        static readonly Dictionary<string, Object> registry = new Dictionary<string, Object>();

        /// <summary>Host-facing: makes an asset loadable under a path.</summary>
        public static void Register(string path, Object asset) { registry[path] = asset; }

        public static Object Load(string path)
        {
            if (registry.TryGetValue(path, out Object asset)) return asset;
            foreach (string extension in new[] { ".txt", ".json", ".csv", ".xml", ".bytes" })
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + extension);
                if (File.Exists(file)) return registry[path] = new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            }
            return null;
        }

        public static T Load<T>(string path) where T : Object
        {
            Object asset = Load(path);
            return asset is GameObject prefab && typeof(Component).IsAssignableFrom(typeof(T)) ? prefab.GetComponent<T>() : asset as T;
        }
    }
}
