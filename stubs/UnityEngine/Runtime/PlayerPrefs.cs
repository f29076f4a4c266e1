// Stand-in for Unity's PlayerPrefs (UnityEngine.CoreModule): string key/value store kept in a file under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.txt";
        static Dictionary<string, string> values;
        static string loadedFrom;

        static string FilePath => Path.Combine(Application.persistentDataPath, FileName);

        static Dictionary<string, string> Values
        {
            get
            {
                string path = FilePath;
                if (values == null || loadedFrom != path) Load(path);
                return values;
            }
        }

        // One line per key: "s", the key and the value, tab-separated and escaped.
        static void Load(string path)
        {
            values = new Dictionary<string, string>();
            loadedFrom = path;
            if (!File.Exists(path)) return;
            foreach (string line in File.ReadAllLines(path))
            {
                string[] parts = line.Split('\t');
                if (parts.Length == 3) values[System.Uri.UnescapeDataString(parts[1])] = System.Uri.UnescapeDataString(parts[2]);
            }
        }

        public static void Save()
        {
            var lines = new List<string>();
            foreach (KeyValuePair<string, string> kv in Values)
                lines.Add("s\t" + System.Uri.EscapeDataString(kv.Key) + "\t" + System.Uri.EscapeDataString(kv.Value));
            File.WriteAllLines(loadedFrom, lines);
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value ?? "";
            // Each set writes the whole file at once; Unity keeps changes in memory until Save or
            // quit.
            Save();
        }

        public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out string v) ? v : defaultValue;
        public static string GetString(string key) => GetString(key, "");

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void DeleteKey(string key)
        {
            // Deleting also writes at once here, unlike Unity.
            if (Values.Remove(key)) Save();
        }

        internal static void ResetState()
        {
            values = null;
            loadedFrom = null;
        }
    }
}
