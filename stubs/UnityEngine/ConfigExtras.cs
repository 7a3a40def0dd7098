// Stand-in for Unity's PlayerPrefs, TEMPORARY (config branch): an in-memory store so that Configures
// compiles; the engine stand-in's PlayerPrefs replaces this file at merge.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> s_Values = new Dictionary<string, object>();

        public static bool HasKey(string key) { return s_Values.ContainsKey(key); }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return s_Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static void SetString(string key, string value) { s_Values[key] = value; }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return s_Values.TryGetValue(key, out object v) && v is int n ? n : defaultValue; }
        public static void SetInt(string key, int value) { s_Values[key] = value; }
        public static void DeleteKey(string key) { s_Values.Remove(key); }
        public static void Save() { }
    }
}
