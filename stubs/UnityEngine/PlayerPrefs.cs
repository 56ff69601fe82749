// Stand-in for Unity: PlayerPrefs, kept in one JSON file (FilePath), read on first use and written on
// every set and on Save.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static string _filePath = Path.Combine(Directory.GetCurrentDirectory(), "PlayerPrefs.json");
        private static Dictionary<string, string> values;

        public static string FilePath
        {
            get => _filePath;
            set { _filePath = value; values = null; }
        }

        internal static void Reset() => values = null;

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                string text = File.Exists(_filePath) ? File.ReadAllText(_filePath) : "";
                if (text.Trim().Length > 0)
                {
                    using JsonDocument doc = JsonDocument.Parse(text);
                    if (doc.RootElement.TryGetProperty("string", out JsonElement section))
                        foreach (JsonProperty p in section.EnumerateObject())
                            values[p.Name] = p.Value.GetString();
                }
                return values;
            }
        }

        public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out string s) ? s : defaultValue;

        public static void SetString(string key, string value)
        {
            Values[key] = value ?? "";
            // The file is written on every set, unlike Unity, which keeps changes in memory until
            // Save or until the application quits.
            Save();
        }

        public static void Save()
        {
            var sections = new Dictionary<string, Dictionary<string, string>> { ["string"] = Values };
            string dir = Path.GetDirectoryName(Path.GetFullPath(_filePath));
            Directory.CreateDirectory(dir);
            File.WriteAllText(_filePath, JsonSerializer.Serialize(sections, new JsonSerializerOptions { WriteIndented = true }));
        }
    }
}
