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
        private static Dictionary<string, object> values;   // string, int or float

        public static string FilePath
        {
            get => _filePath;
            set { _filePath = value; values = null; }
        }

        internal static void Reset() => values = null;

        private static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                string text = File.Exists(_filePath) ? File.ReadAllText(_filePath) : "";
                if (text.Trim().Length > 0)
                {
                    using JsonDocument doc = JsonDocument.Parse(text);
                    foreach (JsonProperty section in doc.RootElement.EnumerateObject())
                        foreach (JsonProperty p in section.Value.EnumerateObject())
                            values[p.Name] = section.Name switch
                            {
                                "int" => p.Value.GetInt32(),
                                "float" => p.Value.GetSingle(),
                                _ => p.Value.GetString(),
                            };
                }
                return values;
            }
        }

        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) => Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;

        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
            Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        private static void Set(string key, object value)
        {
            Values[key] = value;
            Save();
        }

        public static void Save()
        {
            var sections = new Dictionary<string, Dictionary<string, object>>
            {
                ["string"] = new Dictionary<string, object>(),
                ["int"] = new Dictionary<string, object>(),
                ["float"] = new Dictionary<string, object>(),
            };
            foreach (var kv in Values)
                sections[kv.Value switch { int => "int", float => "float", _ => "string" }][kv.Key] = kv.Value;
            string dir = Path.GetDirectoryName(Path.GetFullPath(_filePath));
            Directory.CreateDirectory(dir);
            File.WriteAllText(_filePath, JsonSerializer.Serialize(sections, new JsonSerializerOptions { WriteIndented = true }));
        }
    }
}
