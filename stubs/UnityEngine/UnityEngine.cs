// Stand-in for the Unity engine: only the members that this client calls.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine {
    public static class Debug {
        public static void Log(object message) {
            Console.WriteLine(message);
        }

        public static void LogError(object message) {
            Console.Error.WriteLine(message);
        }
    }

    // Kept in PlayerPrefs.json in the working folder, read at first use and written at each set,
    // so that the values last from one run to the next as the engine's own store does.
    public static class PlayerPrefs {
        const string FileName = "PlayerPrefs.json";
        static Dictionary<string, string> values;

        static Dictionary<string, string> Values {
            get {
                if (values == null)
                    values = File.Exists(FileName) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FileName)) : new Dictionary<string, string>();
                return values;
            }
        }

        public static bool HasKey(string key) {
            return Values.ContainsKey(key);
        }

        public static string GetString(string key) {
            string value;
            return Values.TryGetValue(key, out value) ? value : "";
        }

        public static void SetString(string key, string value) {
            Values[key] = value;
            File.WriteAllText(FileName, JsonConvert.SerializeObject(values));
        }
    }
}
