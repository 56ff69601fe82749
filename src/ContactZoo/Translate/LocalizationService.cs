using System.Collections.Generic;
using UnityEngine;

namespace ContactZoo.Translate
{
    /// <summary>
    /// Texts of the language that GameConfig names, read from the table Localization/[language]
    /// under Resources: one KEY=Text a line, "\n" standing for a line break.
    /// </summary>
    public class LocalizationService : GlobalSingleton<LocalizationService>
    {
        private const string TABLES_PATH = "Localization/";

        private Dictionary<string, string> _texts;

        public string Localization
        {
            get { return GameSettings.GameConfig.GetLocalization(); }
        }

        /// <summary>
        /// Returns null for a key the table lacks, so callers can fall back to the key itself.
        /// </summary>
        public string GetTextByKey(string key)
        {
            if (_texts == null)
            {
                LoadTable();
            }

            string text;
            return _texts.TryGetValue(key, out text) ? text : null;
        }

        private void LoadTable()
        {
            _texts = new Dictionary<string, string>();
            TextAsset table = Resources.Load<TextAsset>(TABLES_PATH + Localization);
            if (table == null)
            {
                Debug.LogError("No localization table for " + Localization);
                return;
            }

            foreach (string line in table.text.Split('\n'))
            {
                int separator = line.IndexOf('=');
                if (separator > 0)
                {
                    _texts[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).TrimEnd('\r').Replace("\\n", "\n");
                }
            }
        }
    }
}
