// Stand-in for Unity's PlayerPrefs (UnityEngine.CoreModule): typed key/value store kept in a file under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static partial class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.txt";
        static Dictionary<string, object> values;
        static string loadedFrom;

        static string FilePath => Path.Combine(Application.persistentDataPath, FileName);

        static Dictionary<string, object> Values
        {
            get
            {
                string path = FilePath;
                if (values == null || loadedFrom != path) Load(path);
                return values;
            }
        }

        static void Load(string path)
        {
            values = new Dictionary<string, object>();
            loadedFrom = path;
            if (!File.Exists(path)) return;
            foreach (string line in File.ReadAllLines(path))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3) continue;
                string key = System.Uri.UnescapeDataString(parts[1]);
                string text = System.Uri.UnescapeDataString(parts[2]);
                var inv = System.Globalization.CultureInfo.InvariantCulture;
                switch (parts[0])
                {
                    case "i": values[key] = int.Parse(text, inv); break;
                    case "f": values[key] = float.Parse(text, inv); break;
                    default: values[key] = text; break;
                }
            }
        }

        public static void Save()
        {
            var inv = System.Globalization.CultureInfo.InvariantCulture;
            var lines = new List<string>();
            foreach (KeyValuePair<string, object> kv in Values)
            {
                string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string text = kv.Value is float f ? f.ToString("R", inv) : System.Convert.ToString(kv.Value, inv);
                lines.Add(type + "\t" + System.Uri.EscapeDataString(kv.Key) + "\t" + System.Uri.EscapeDataString(text));
            }
            File.WriteAllLines(loadedFrom, lines);
        }

        static void Set(string key, object value)
        {
            Values[key] = value;
            Save();
        }

        public static void SetString(string key, string value) => Set(key, value ?? "");

        public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static string GetString(string key) => GetString(key, "");

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key)) Save();
        }

        static partial void ResetStatePartial()
        {
            values = null;
            loadedFrom = null;
        }
    }
}
