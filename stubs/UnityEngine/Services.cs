// Stand-in for Unity's application services (Application, PlayerPrefs, Debug, Time, JsonUtility).
// The persistent data folder is the UNITY_PERSISTENT_DATA_PATH environment variable, or
// unity3d/<program> under the user's local data folder; PlayerPrefs live in PlayerPrefs.json there,
// written on each change. Log messages go to standard error.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity3d",
                        Assembly.GetEntryAssembly()?.GetName().Name ?? "Player");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// The running program's version.
        /// </summary>
        public static string version => Assembly.GetEntryAssembly()?.GetName().Version?.ToString() ?? "1.0";

        /// <summary>
        /// Sends OnApplicationQuit to the live components and ends the frame loop.
        /// </summary>
        public static void Quit() => Engine.Quit();
    }

    public static class PlayerPrefs
    {
        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        public static string GetString(string key) => Load().TryGetValue(key, out string value) ? value : string.Empty;

        public static void SetString(string key, string value) => Store(key, value);

        public static int GetInt(string key, int defaultValue = 0) =>
            Load().TryGetValue(key, out string value) && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int number) ? number : defaultValue;

        public static void SetInt(string key, int value) => Store(key, value.ToString(CultureInfo.InvariantCulture));

        private static Dictionary<string, string> Load() =>
            File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new();

        private static void Store(string key, string value)
        {
            Dictionary<string, string> prefs = Load();
            prefs[key] = value;
            File.WriteAllText(FilePath, JsonSerializer.Serialize(prefs));
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);

        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);

        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
    }

    public static class Time
    {
        /// <summary>
        /// Every frame here is one fixed step.
        /// </summary>
        public static float deltaTime => Engine.FixedStep;
    }

    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions options = new() { IncludeFields = true };

        /// <summary>
        /// Fills the public fields by name; as Unity's serializer, leaves no [Serializable] class field
        /// null, however deep.
        /// </summary>
        public static T FromJson<T>(string json)
        {
            T result = JsonSerializer.Deserialize<T>(json, options);
            FillTree(result);
            return result;
        }

        private static void FillTree(object target)
        {
            if (target == null)
            {
                return;
            }
            if (target is IList list)
            {
                foreach (object item in list)
                {
                    FillTree(item);
                }
                return;
            }
            Engine.Fill(target);
            foreach (FieldInfo field in Engine.SerializedFields(target.GetType()))
            {
                if (field.FieldType.IsClass && field.FieldType != typeof(string) && field.GetValue(target) is object value)
                {
                    FillTree(value);
                }
            }
        }
    }
}
