// Stand-in for Unity's UnityEngine.PlayerPrefs: keys and values kept in a file under Application.persistentDataPath, written at each change.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.json";

        private static Dictionary<string, object> values;

        private static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                {
                    string path = Path.Combine(Application.persistentDataPath, FileName);
                    values = File.Exists(path) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(path)) : new Dictionary<string, object>();
                }
                return values;
            }
        }

        internal static void Reset()
        {
            values = null;
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            object value;
            return Values.TryGetValue(key, out value) && (value is long || value is int) ? System.Convert.ToInt32(value) : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, (long)value);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            object value;
            return Values.TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Set(key, value);
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Write();
        }

        private static void Write()
        {
            File.WriteAllText(Path.Combine(Application.persistentDataPath, FileName), JsonConvert.SerializeObject(Values, Formatting.Indented));
        }

        private static void Set(string key, object value)
        {
            Values[key] = value;
            Write();
        }
    }
}
