// Stand-in for the Unity engine's PlayerPrefs (one JSON file in PLAYERPREFS_DIR or the working folder).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }
        static Store store;

        static string FilePath => Path.Combine(Environment.GetEnvironmentVariable("PLAYERPREFS_DIR") ?? Directory.GetCurrentDirectory(), "PlayerPrefs.json");

        static Store S
        {
            get
            {
                if (store == null)
                    store = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(FilePath), new JsonSerializerSettings { DateParseHandling = DateParseHandling.None }) ?? new Store() : new Store();
                return store;
            }
        }

        internal static void Forget() => store = null;

        static T Get<T>(Dictionary<string, T> d, string key, T def) => d.TryGetValue(key, out var v) ? v : def;
        static void Set<T>(Dictionary<string, T> d, string key, T value) { DeleteKey(key); d[key] = value; }

        public static int GetInt(string key, int defaultValue = 0) => Get(S.ints, key, defaultValue);
        public static float GetFloat(string key, float defaultValue = 0) => Get(S.floats, key, defaultValue);
        public static string GetString(string key, string defaultValue = "") => Get(S.strings, key, defaultValue);
        public static void SetInt(string key, int value) => Set(S.ints, key, value);
        public static void SetFloat(string key, float value) => Set(S.floats, key, value);
        public static void SetString(string key, string value) => Set(S.strings, key, value);
        public static bool HasKey(string key) => S.ints.ContainsKey(key) || S.floats.ContainsKey(key) || S.strings.ContainsKey(key);
        public static void DeleteKey(string key) { S.ints.Remove(key); S.floats.Remove(key); S.strings.Remove(key); }
        public static void DeleteAll() => store = new Store();
        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(S, Formatting.Indented));
        }
    }
}
