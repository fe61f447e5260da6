// Stand-in for the Xamarin settings plugin (Plugin.Settings): the app keeps small values such as the
// licence string in it. Only the members the code calls are here, written from those callers. The
// values are kept in a JSON file, Settings.json, in the folder named by the environment variable
// PLUGIN_SETTINGS_DIR, or else in Plugin.Settings under the user's local application data folder
// (~/.local/share on Linux), so they last between runs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    /// <summary>
    /// Key/value settings of the app.
    /// </summary>
    public interface ISettings
    {
        /// <summary>
        /// Returns the value stored under key, or defaultValue when there is none.
        /// </summary>
        T GetValueOrDefault<T>(string key, T defaultValue = default(T));

        /// <summary>
        /// Stores value under key. Returns true when the stored value changed.
        /// </summary>
        bool AddOrUpdateValue<T>(string key, T value);

        /// <summary>
        /// Removes the value stored under key, if any.
        /// </summary>
        void Remove(string key);
    }
}

namespace Plugin.Settings
{
    /// <summary>
    /// Entry point of the settings plugin.
    /// </summary>
    public static class CrossSettings
    {
        private static readonly ISettings current = new FileSettings();

        /// <summary>
        /// The settings of this app.
        /// </summary>
        public static ISettings Current
        {
            get { return current; }
        }
    }

    /// <summary>
    /// Settings kept in one JSON file. The file is read on every call and written on every
    /// change, so a change is seen at once by the next call and by the next run.
    /// </summary>
    internal class FileSettings : ISettings
    {
        private readonly object fileLock = new object();

        public T GetValueOrDefault<T>(string key, T defaultValue = default(T))
        {
            lock (fileLock)
            {
                string json;
                if (!Load().TryGetValue(key, out json))
                    return defaultValue;
                return JsonSerializer.Deserialize<T>(json);
            }
        }

        public bool AddOrUpdateValue<T>(string key, T value)
        {
            lock (fileLock)
            {
                Dictionary<string, string> values = Load();
                string json = JsonSerializer.Serialize(value);
                string old;
                if (values.TryGetValue(key, out old) && old == json)
                    return false;
                values[key] = json;
                Save(values);
                return true;
            }
        }

        public void Remove(string key)
        {
            lock (fileLock)
            {
                Dictionary<string, string> values = Load();
                if (values.Remove(key))
                    Save(values);
            }
        }

        private static string FilePath()
        {
            string folder = System.Environment.GetEnvironmentVariable("PLUGIN_SETTINGS_DIR");
            if (string.IsNullOrEmpty(folder))
            {
                folder = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData,
                    System.Environment.SpecialFolderOption.DoNotVerify), "Plugin.Settings");
            }
            return Path.Combine(folder, "Settings.json");
        }

        private static Dictionary<string, string> Load()
        {
            string path = FilePath();
            if (!File.Exists(path))
                return new Dictionary<string, string>();
            return JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path));
        }

        private static void Save(Dictionary<string, string> values)
        {
            string path = FilePath();
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonSerializer.Serialize(values));
        }
    }
}
