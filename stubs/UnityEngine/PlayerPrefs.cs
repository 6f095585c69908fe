// Stand-in for UnityEngine.PlayerPrefs: key/value store kept in PlayerPrefs.json under UnityStub.Engine.DataPath.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityStub;

namespace UnityEngine
{
    public class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string loadedFrom;

        /// <summary>
        /// The values sit in a JSON file under Engine.DataPath. Unity instead uses each platform's
        /// own store, such as the registry or a plist.
        /// </summary>
        static string FilePath { get { return Path.Combine(Engine.DataPath, "PlayerPrefs.json"); } }

        internal static void Unload() { values = null; loadedFrom = null; }

        static Dictionary<string, object> Values
        {
            get
            {
                string path = FilePath;
                if (values != null && loadedFrom == path) return values;
                values = new Dictionary<string, object>();
                loadedFrom = path;
                if (File.Exists(path))
                {
                    Dictionary<string, Entry> raw = JsonConvert.DeserializeObject<Dictionary<string, Entry>>(File.ReadAllText(path));
                    if (raw != null)
                        foreach (KeyValuePair<string, Entry> kv in raw)
                        {
                            if (kv.Value.t == "int") values[kv.Key] = Convert.ToInt32(kv.Value.v);
                            else if (kv.Value.t == "float") values[kv.Key] = Convert.ToSingle(kv.Value.v);
                            else values[kv.Key] = Convert.ToString(kv.Value.v);
                        }
                }
                return values;
            }
        }

        class Entry { public string t; public object v; }

        static void Write()
        {
            Dictionary<string, Entry> raw = new Dictionary<string, Entry>();
            foreach (KeyValuePair<string, object> kv in Values)
                raw[kv.Key] = new Entry { t = kv.Value is int ? "int" : kv.Value is float ? "float" : "string", v = kv.Value };
            Directory.CreateDirectory(Engine.DataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(raw, Formatting.Indented));
        }

        /// <summary>
        /// Each set rewrites the file at once, where Unity writes to disk only on Save or quit.
        /// </summary>
        static void Set(string key, object value) { Values[key] = value; Write(); }

        public static void SetInt(string key, int value) { Set(key, value); }
        /// <summary>
        /// Unity has GetFloat, but this stub has none, so floats stored here can't be read back
        /// through this class.
        /// </summary>
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { object v; return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { object v; return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Values.Remove(key)) Write(); }
        public static void DeleteAll() { Values.Clear(); Write(); }
        public static void Save() { Write(); }
    }
}
