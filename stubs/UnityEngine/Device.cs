// Stand-in for Unity's device classes: PlayerPrefs (a file in Application.persistentDataPath),
// SystemInfo, Handheld and the immediate-mode GUILayout (never drawn: OnGUI is not called here).
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public class PlayerPrefs
    {
        static Dictionary<string, JsonElement> s_Values;
        static string s_File;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        /// <summary>The values of the file in the current persistentDataPath (read again when it changes).</summary>
        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (s_Values == null || s_File != FilePath)
                {
                    s_File = FilePath;
                    s_Values = File.Exists(s_File) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(s_File)) : new Dictionary<string, JsonElement>();
                }
                return s_Values;
            }
        }

        static void Set(string key, object value)
        {
            Values[key] = JsonSerializer.SerializeToElement(value);
            // Each change writes the file at once, unlike Unity, which keeps changes in memory
            // until Save or a normal quit.
            Save();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static float GetFloat(string key) { return GetFloat(key, 0); }
        public static string GetString(string key) { return GetString(key, ""); }

        public static int GetInt(string key, int defaultValue)
        {
            return Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.Number ? (int)v.GetDouble() : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue)
        {
            return Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.Number ? (float)v.GetDouble() : defaultValue;
        }

        public static string GetString(string key, string defaultValue)
        {
            return Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
        }
    }

    public sealed class SystemInfo
    {
        /// <summary>
        /// These are fixed strings here, unlike Unity, which reports the running device's model and
        /// identifier.
        /// </summary>
        public static string deviceModel { get { return "Stand-in phone"; } }
        public static string deviceUniqueIdentifier { get { return "stand-in-device"; } }
        public static bool supportsGyroscope { get { return false; } }
    }

    public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }

    public class Handheld
    {
        /// <summary>No movie plays here; the call returns at once.</summary>
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode) { return true; }
        public static void Vibrate() { }
    }

    public sealed class GUILayoutOption
    {
    }

    public class GUILayout
    {
        /// <summary>
        /// Always false here, since nothing is drawn; in Unity it is true in the frame the button
        /// is clicked.
        /// </summary>
        public static bool Button(string text, params GUILayoutOption[] options) { return false; }
        public static void Label(string text, params GUILayoutOption[] options) { }
        public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
    }
}
