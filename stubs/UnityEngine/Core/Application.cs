// Stand-in for Unity's UnityEngine.Application. The data folder is a real one: the environment variable GAME_DATA_DIR moves it
// (default: a folder under the user's local application data); persistentDataPath is its "persistent" subfolder and PlayerPrefs
// live beside it. The version comes from the environment variable GAME_VERSION, in the game's "V.YYMMDD" form.
using System;
using System.IO;

namespace UnityEngine
{
    public class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        internal static string dataRoot
        {
            get
            {
                string root = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(root))
                    root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity3d", "ClassroomRace");
                Directory.CreateDirectory(root);
                return root;
            }
        }

        public static string persistentDataPath
        {
            get { return Directory.CreateDirectory(Path.Combine(dataRoot, "persistent")).FullName; }
        }

        public static string version
        {
            get
            {
                string setting = Environment.GetEnvironmentVariable("GAME_VERSION");
                return string.IsNullOrEmpty(setting) ? "1.181120" : setting;
            }
        }

        public static int targetFrameRate { get; set; } = -1;

        public static void Quit() { Engine.QuitRequested = true; }

        internal static void Report(string text, LogType type) { logMessageReceived?.Invoke(text, "", type); }
    }
}
