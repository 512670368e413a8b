// Stand-in for Unity's UnityEngine.PlayerPrefs: int, float and string values by key, written to a JSON file (UNITY_PLAYERPREFS_PATH, else playerprefs.json in Application.persistentDataPath).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> s_Values;
        private static string s_LoadedFrom;

        private static string FilePath
        {
            get
            {
                string env = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS_PATH");
                return string.IsNullOrEmpty(env) ? Path.Combine(Application.persistentDataPath, "playerprefs.json") : env;
            }
        }

        /// <summary>The values of the current file, read when first needed (again when the file setting changed).</summary>
        private static Dictionary<string, object> Values
        {
            get
            {
                string path = FilePath;
                if (s_Values != null && s_LoadedFrom == path) return s_Values;
                s_Values = new Dictionary<string, object>();
                s_LoadedFrom = path;
                if (File.Exists(path))
                {
                    using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
                    {
                        foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                        {
                            string type = p.Value.GetProperty("type").GetString();
                            JsonElement v = p.Value.GetProperty("value");
                            if (type == "int") s_Values[p.Name] = v.GetInt32();
                            else if (type == "float") s_Values[p.Name] = v.GetSingle();
                            else s_Values[p.Name] = v.GetString();
                        }
                    }
                }
                return s_Values;
            }
        }

        private static void Set(string key, object value)
        {
            Values[key] = value;
            // Unity keeps changed values in memory and writes them to disk only on Save or when
            // the application quits. Here every SetInt, SetFloat or SetString rewrites the whole
            // file straight away.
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

        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void Save()
        {
            Dictionary<string, object> values = Values;
            string path = s_LoadedFrom;
            string dir = Path.GetDirectoryName(Path.GetFullPath(path));
            Directory.CreateDirectory(dir);
            using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write))
            using (Utf8JsonWriter w = new Utf8JsonWriter(fs, new JsonWriterOptions { Indented = true }))
            {
                w.WriteStartObject();
                foreach (KeyValuePair<string, object> kv in values)
                {
                    w.WriteStartObject(kv.Key);
                    if (kv.Value is int) { w.WriteString("type", "int"); w.WriteNumber("value", (int)kv.Value); }
                    else if (kv.Value is float) { w.WriteString("type", "float"); w.WriteNumber("value", (float)kv.Value); }
                    else { w.WriteString("type", "string"); w.WriteString("value", (string)kv.Value); }
                    w.WriteEndObject();
                }
                w.WriteEndObject();
            }
        }
    }
}
