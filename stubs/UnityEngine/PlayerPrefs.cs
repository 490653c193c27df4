// Stands in for the Unity engine: PlayerPrefs, kept in a JSON file under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    /// <summary>
    /// Keeps int, float and string prefs in one in-memory store, reloaded from a JSON file under
    /// Application.persistentDataPath whenever that path changes. Every set, delete and DeleteAll
    /// writes the file at once. Unity instead keeps prefs in a platform store, such as the Windows
    /// registry, and writes them to disk on Save or on quit.
    /// </summary>
    public static class PlayerPrefs
    {
        private sealed class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        private static readonly object Lock = new object();
        private static Store _store;
        private static string _loadedFrom;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        // The store of the current persistentDataPath (read again when the path changes).
        private static Store Current
        {
            get
            {
                string path = FilePath;
                if (_store == null || _loadedFrom != path)
                {
                    _store = File.Exists(path) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(path)) ?? new Store() : new Store();
                    _loadedFrom = path;
                }
                return _store;
            }
        }

        private static void Set<T>(Dictionary<string, T> into, string key, T value)
        {
            Store s = Current;
            s.ints.Remove(key);
            s.floats.Remove(key);
            s.strings.Remove(key);
            into[key] = value;
            Save();
        }

        private static T Get<T>(Dictionary<string, T> from, string key, T defaultValue)
        {
            return from.TryGetValue(key, out T value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value) { lock (Lock) Set(Current.ints, key, value); }
        public static void SetFloat(string key, float value) { lock (Lock) Set(Current.floats, key, value); }
        public static void SetString(string key, string value) { lock (Lock) Set(Current.strings, key, value ?? ""); }

        public static int GetInt(string key, int defaultValue = 0) { lock (Lock) return Get(Current.ints, key, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0f) { lock (Lock) return Get(Current.floats, key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { lock (Lock) return Get(Current.strings, key, defaultValue); }

        public static bool HasKey(string key)
        {
            lock (Lock)
            {
                Store s = Current;
                return s.ints.ContainsKey(key) || s.floats.ContainsKey(key) || s.strings.ContainsKey(key);
            }
        }

        public static void DeleteKey(string key)
        {
            lock (Lock)
            {
                Store s = Current;
                if (s.ints.Remove(key) | s.floats.Remove(key) | s.strings.Remove(key))
                {
                    Save();
                }
            }
        }

        public static void DeleteAll()
        {
            lock (Lock)
            {
                _store = new Store();
                _loadedFrom = FilePath;
                Save();
            }
        }

        /// <summary>Writes the prefs to disk (every change is also written at once).</summary>
        public static void Save()
        {
            lock (Lock)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(Current, Formatting.Indented));
            }
        }
    }
}
