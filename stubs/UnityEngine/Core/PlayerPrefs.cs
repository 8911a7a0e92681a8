// Working replacement for Unity's PlayerPrefs: keys kept in PlayerPrefs.json under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, JToken> values;
        static string loadedFrom;

        static string FilePath
        {
            get
            {
                return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
            }
        }

        static Dictionary<string, JToken> Values
        {
            get
            {
                string path = FilePath;
                if (values == null || loadedFrom != path)
                {
                    loadedFrom = path;
                    values = new Dictionary<string, JToken>();
                    if (File.Exists(path))
                    {
                        try
                        {
                            values = JsonConvert.DeserializeObject<Dictionary<string, JToken>>(File.ReadAllText(path)) ?? values;
                        }
                        catch (JsonException exception)
                        {
                            Debug.LogWarning("PlayerPrefs: '" + path + "' could not be read: " + exception.Message);
                        }
                    }
                }
                return values;
            }
        }

        static T Get<T>(string key, T defaultValue)
        {
            if (Values.TryGetValue(key, out JToken token))
            {
                try
                {
                    return token.ToObject<T>();
                }
                catch (System.Exception)
                {
                    return defaultValue;
                }
            }
            return defaultValue;
        }

        static void Set(string key, JToken value)
        {
            Values[key] = value;
            // Every set writes the file at once, where Unity writes PlayerPrefs to disk only on
            // Save or when the application quits.
            Save();
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Get(key, defaultValue);
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Get(key, defaultValue);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Get(key, defaultValue);
        }

        public static void SetInt(string key, int value)
        {
            Set(key, new JValue(value));
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, new JValue(value));
        }

        public static void SetString(string key, string value)
        {
            Set(key, new JValue(value));
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key))
            {
                Save();
            }
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void Save()
        {
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values, Formatting.Indented));
        }

        internal static void Reset()
        {
            values = null;
            loadedFrom = null;
        }
    }
}
