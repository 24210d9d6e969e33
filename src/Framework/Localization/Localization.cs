using System.Collections.Generic;
using UnityEngine;

namespace Framework.Localization
{
    /// <summary>
    /// Texts by sheet, key and language. Each sheet is a tab-separated text asset in
    /// Resources/Localization: a header line "KEY" followed by the language codes, then one line
    /// per key. A missing sheet, key or text gives an empty string.
    /// </summary>
    public static class Localization
    {
        private static string language = "ES";
        private static Dictionary<string, Dictionary<string, Dictionary<string, string>>> sheets = new Dictionary<string, Dictionary<string, Dictionary<string, string>>>();

        public static void SwitchLanguage(string languageCode)
        {
            language = languageCode;
        }

        public static string GetLocalizedString(string key, string sheet)
        {
            Dictionary<string, string> texts;
            string text;
            if (Sheet(sheet).TryGetValue(key, out texts) && texts.TryGetValue(language, out text))
                return text;
            return "";
        }

        /// <summary>
        /// The keys of the sheet that have a text in the current language.
        /// </summary>
        public static string[] GetSheetKeys(string sheet)
        {
            List<string> keys = new List<string>();
            foreach (KeyValuePair<string, Dictionary<string, string>> entry in Sheet(sheet))
                if (!string.IsNullOrEmpty(GetLocalizedString(entry.Key, sheet)))
                    keys.Add(entry.Key);
            return keys.ToArray();
        }

        private static Dictionary<string, Dictionary<string, string>> Sheet(string name)
        {
            Dictionary<string, Dictionary<string, string>> sheet;
            if (sheets.TryGetValue(name, out sheet))
                return sheet;

            sheet = new Dictionary<string, Dictionary<string, string>>();
            TextAsset asset = Resources.Load<TextAsset>("Localization/" + name);
            if (asset != null)
            {
                string[] lines = asset.text.Replace("\r", "").Split('\n');
                string[] languages = lines[0].Split('\t');
                for (int i = 1; i < lines.Length; i++)
                {
                    string[] cells = lines[i].Split('\t');
                    if (cells[0].Length == 0)
                        continue;
                    Dictionary<string, string> texts = new Dictionary<string, string>();
                    for (int c = 1; c < cells.Length && c < languages.Length; c++)
                        texts[languages[c]] = cells[c].Replace("\\n", "\n");
                    sheet[cells[0]] = texts;
                }
            }
            sheets[name] = sheet;
            return sheet;
        }
    }
}
