// Stand-in for the Unity engine's PlayerPrefs: typed key/value pairs kept in a JSON file under
// Application.persistentDataPath, written at the end of a frame that changed them and on Save.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// This stub has no DeleteKey or DeleteAll, which Unity's PlayerPrefs has.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values = new Dictionary<string, object>();
        static bool dirty, loaded;

        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        internal static void Load()
        {
            loaded = true;
            dirty = false;
            values = new Dictionary<string, object>();
            if (!File.Exists(FilePath)) return;
            // Each entry is [type, value] with type int, float or string.
            var raw = JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath));
            foreach (var kv in raw)
                values[kv.Key] = kv.Value[0] == "int" ? int.Parse(kv.Value[1], CultureInfo.InvariantCulture)
                    : kv.Value[0] == "float" ? float.Parse(kv.Value[1], CultureInfo.InvariantCulture) : (object)kv.Value[1];
        }

        static Dictionary<string, object> Values { get { if (!loaded) Load(); return values; } }

        static void Set(string key, object value) { Values[key] = value; dirty = true; }
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void Save() { dirty = true; Flush(); }

        internal static void Flush()
        {
            if (!dirty) return;
            dirty = false;
            Directory.CreateDirectory(Application.persistentDataPath);
            var sorted = new SortedDictionary<string, string[]>();
            foreach (var kv in Values)
                sorted[kv.Key] = kv.Value is int i ? new[] { "int", i.ToString(CultureInfo.InvariantCulture) }
                    : kv.Value is float f ? new[] { "float", f.ToString("R", CultureInfo.InvariantCulture) } : new[] { "string", (string)kv.Value };
            File.WriteAllText(FilePath, JsonSerializer.Serialize(sorted, new JsonSerializerOptions { WriteIndented = true }));
        }
    }
}
