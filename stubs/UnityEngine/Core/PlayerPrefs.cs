// Stand-in for UnityEngine.PlayerPrefs (Unity engine, not served by any registry): int/float/string values
// kept in PlayerPrefs.json in Application.persistentDataPath; written on Save and at the end of each frame.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.json";
        private static readonly object s_Lock = new object();
        private static Dictionary<string, object> s_Values;
        private static bool s_Dirty;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, FileName); } }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values == null)
                    s_Values = Read();
                return s_Values;
            }
        }

        private static Dictionary<string, object> Read()
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            string file = FilePath;
            if (!File.Exists(file))
                return values;
            try
            {
                JObject root = JObject.Parse(File.ReadAllText(file));
                foreach (KeyValuePair<string, JToken> pair in root)
                {
                    if (pair.Value.Type == JTokenType.Integer)
                        values[pair.Key] = (int)pair.Value;
                    else if (pair.Value.Type == JTokenType.Float)
                        values[pair.Key] = (float)pair.Value;
                    else if (pair.Value.Type == JTokenType.String)
                        values[pair.Key] = (string)pair.Value;
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning("PlayerPrefs: could not read " + file + ": " + e.Message);
            }
            return values;
        }

        private static void Set(string key, object value)
        {
            // Here any thread may set or read values under the lock, while Unity's PlayerPrefs
            // calls work only on the main thread and throw elsewhere.
            lock (s_Lock)
            {
                Values[key] = value;
                s_Dirty = true;
            }
        }

        private static T Get<T>(string key, T defaultValue)
        {
            lock (s_Lock)
            {
                object value;
                return Values.TryGetValue(key, out value) && value is T typed ? typed : defaultValue;
            }
        }

        public static void SetInt(string key, int value) { Set(key, value); }

        public static int GetInt(string key) { return Get(key, 0); }

        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }

        public static void SetFloat(string key, float value) { Set(key, value); }

        public static float GetFloat(string key) { return Get(key, 0f); }

        public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }

        public static void SetString(string key, string value) { Set(key, value ?? string.Empty); }

        public static string GetString(string key) { return Get(key, string.Empty); }

        public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }

        public static bool HasKey(string key)
        {
            lock (s_Lock)
                return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            lock (s_Lock)
                if (Values.Remove(key))
                    s_Dirty = true;
        }

        public static void DeleteAll()
        {
            lock (s_Lock)
            {
                Values.Clear();
                s_Dirty = true;
            }
        }

        public static void Save()
        {
            lock (s_Lock)
            {
                s_Dirty = true;
                Flush();
            }
        }

        // Writes the values if anything changed since the last write.
        internal static void Flush()
        {
            lock (s_Lock)
            {
                if (!s_Dirty || s_Values == null)
                    return;
                JObject root = new JObject();
                foreach (KeyValuePair<string, object> pair in s_Values)
                    root[pair.Key] = JToken.FromObject(pair.Value);
                string file = FilePath;
                string temp = file + ".tmp";
                try
                {
                    File.WriteAllText(temp, root.ToString(Formatting.Indented));
                    File.Move(temp, file, true);
                    s_Dirty = false;
                }
                catch (IOException e)
                {
                    Debug.LogWarning("PlayerPrefs: could not write " + file + ": " + e.Message);
                }
            }
        }

        // Forgets the values held in memory (they are read again from the file on next use).
        internal static void Unload()
        {
            lock (s_Lock)
            {
                s_Values = null;
                s_Dirty = false;
            }
        }
    }
}
