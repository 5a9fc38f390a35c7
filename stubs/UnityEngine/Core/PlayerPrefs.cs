// Stand-in of UnityEngine.PlayerPrefs: kept in the file PlayerPrefs.json in Application.persistentDataPath,
// written on every change and read again when that folder changes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public sealed partial class PlayerPrefs
    {
        static Dictionary<string, object> s_Values;
        static string s_File;

        static Dictionary<string, object> Values
        {
            get
            {
                // Unity keeps prefs in a platform store, such as the registry on Windows or a
                // plist on macOS, not in a file under persistentDataPath. Here a change of that
                // folder loads a separate set of values.
                string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (s_Values == null || s_File != file) Load(file);
                return s_Values;
            }
        }

        static void Load(string file)
        {
            s_File = file;
            s_Values = new Dictionary<string, object>();
            if (!File.Exists(file)) return;
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
            {
                foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                {
                    JsonElement v = p.Value;
                    string kind = v.GetProperty("t").GetString();
                    if (kind == "i") s_Values[p.Name] = v.GetProperty("v").GetInt32();
                    else if (kind == "f") s_Values[p.Name] = v.GetProperty("v").GetSingle();
                    else s_Values[p.Name] = v.GetProperty("v").GetString();
                }
            }
        }

        internal static void Reload() { s_Values = null; }

        public static void Save()
        {
            if (s_Values == null) return;
            Dictionary<string, Dictionary<string, object>> doc = new Dictionary<string, Dictionary<string, object>>();
            foreach (KeyValuePair<string, object> kv in s_Values)
                doc[kv.Key] = new Dictionary<string, object> { { "t", kv.Value is int ? "i" : kv.Value is float ? "f" : "s" }, { "v", kv.Value } };
            File.WriteAllText(s_File, JsonSerializer.Serialize(doc));
        }

        static void Set(string key, object value)
        {
            Values[key] = value;
            // Unlike Unity, which writes to disk on Save or at quit, this stub rewrites the whole
            // file on each Set.
            Save();
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
        }

        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
        }

        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key)) Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }
    }
}
