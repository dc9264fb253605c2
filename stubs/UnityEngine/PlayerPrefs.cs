// Plain stand-in for the Unity engine: PlayerPrefs kept in a JSON file at EngineHost.PrefsPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>Saved settings. Every Set writes the file {"ints":{...},"strings":{...}}.</summary>
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static Store sStore;

        internal static void Forget() { sStore = null; }

        static Store Data
        {
            get
            {
                if (sStore != null) return sStore;
                string path = EngineHost.PrefsPath;
                if (!string.IsNullOrEmpty(path) && File.Exists(path))
                {
                    try { sStore = JsonSerializer.Deserialize<Store>(File.ReadAllText(path)); }
                    catch (Exception e) { Debug.LogError("PlayerPrefs: " + path + ": " + e.Message); }
                }
                if (sStore == null) sStore = new Store();
                return sStore;
            }
        }

        static void Save()
        {
            string path = EngineHost.PrefsPath;
            if (string.IsNullOrEmpty(path)) return;
            string dir = Path.GetDirectoryName(Path.GetFullPath(path));
            if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
            File.WriteAllText(path, JsonSerializer.Serialize(Data, new JsonSerializerOptions { WriteIndented = true }));
        }

        static void Remove(string key)
        {
            Data.ints.Remove(key);
            Data.strings.Remove(key);
        }

        public static bool HasKey(string key)
        {
            return Data.ints.ContainsKey(key) || Data.strings.ContainsKey(key);
        }

        public static int GetInt(string key, int defaultValue)
        {
            int v;
            return Data.ints.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static int GetInt(string key) { return GetInt(key, 0); }

        public static void SetInt(string key, int value)
        {
            Remove(key);
            Data.ints[key] = value;
            // Each Set rewrites the whole file at once, whereas Unity's PlayerPrefs writes to disk
            // on application quit or on a public Save call, which this stub does not offer.
            Save();
        }

        public static string GetString(string key, string defaultValue)
        {
            string v;
            return Data.strings.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static string GetString(string key) { return GetString(key, ""); }

        public static void SetString(string key, string value)
        {
            Remove(key);
            Data.strings[key] = value;
            Save();
        }
    }
}
