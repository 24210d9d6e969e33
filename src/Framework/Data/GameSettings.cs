/*
 * Keeps the game's settings as named variables in one lazily loaded instance. The first use of
 * Instance reads the GameSettings text asset from Resources as JSON, or starts empty when there is
 * none. VariableDict indexes the variables by name. Deserialize copies values from a JSON text
 * onto the variables of the same name, so it never adds or removes variables.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Framework.Data
{
    /// <summary>
    /// The game's tunable variables, read from the GameSettings asset in Resources. Serialize and
    /// Deserialize turn their values into text and back; Deserialize sets the variables it knows by
    /// name.
    /// </summary>
    [System.Serializable]
    public class GameSettings
    {
        [System.Serializable]
        public class Variable
        {
            public string Name;
            public EVariableType type;
            public string value;
        }

        private static GameSettings _instance;

        public List<Variable> variables = new List<Variable>();
        private Dictionary<string, Variable> variableDict;

        public static GameSettings Instance
        {
            get
            {
                if (_instance == null)
                {
                    TextAsset asset = Resources.Load<TextAsset>("GameSettings");
                    _instance = asset != null ? JsonUtility.FromJson<GameSettings>(asset.text) : new GameSettings();
                }
                return _instance;
            }
        }

        public Dictionary<string, Variable> VariableDict
        {
            get
            {
                if (variableDict == null)
                {
                    variableDict = new Dictionary<string, Variable>();
                    // The index is built once on first use, so variables added to the list later
                    // are missing from it; when names repeat, the last one wins.
                    foreach (Variable variable in variables)
                        variableDict[variable.Name] = variable;
                }
                return variableDict;
            }
        }

        public static string Serialize()
        {
            return JsonUtility.ToJson(Instance);
        }

        public static void Deserialize(string text)
        {
            GameSettings loaded = JsonUtility.FromJson<GameSettings>(text);
            if (loaded == null)
                return;
            foreach (Variable variable in loaded.variables)
            {
                Variable known;
                // Names the settings do not know are skipped, and variables missing from the text
                // keep their values; only value is copied, never type.
                if (Instance.VariableDict.TryGetValue(variable.Name, out known))
                    known.value = variable.value;
            }
        }
    }
}
