// Stand-in for the settings plugin (Refractored.Xam.Settings), which NuGet does not serve: one
// store for the whole process, kept in one JSON file. The file is named by the environment
// variable GMF_SETTINGS_FILE, else GiveMeFive/settings.json under the user's local
// application-data folder.
using System;
using System.IO;
using Newtonsoft.Json.Linq;
using Refractored.Xam.Settings.Abstractions;

namespace Refractored.Xam.Settings.Abstractions
{
    public interface ISettings
    {
        T GetValueOrDefault<T>(string key, T defaultValue);

        void AddOrUpdateValue<T>(string key, T value);
    }
}

namespace Refractored.Xam.Settings
{
    public static class CrossSettings
    {
        static readonly Lazy<ISettings> _Current = new Lazy<ISettings>(() => new JsonFileSettings(
            Environment.GetEnvironmentVariable("GMF_SETTINGS_FILE")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GiveMeFive", "settings.json")));

        public static ISettings Current => _Current.Value;
    }

    class JsonFileSettings : ISettings
    {
        readonly string _Path;
        readonly JObject _Values;

        public JsonFileSettings(string path)
        {
            _Path = path;
            _Values = File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : new JObject();
        }

        public T GetValueOrDefault<T>(string key, T defaultValue)
        {
            lock (_Values)
            {
                JToken value = _Values[key];
                return value == null || value.Type == JTokenType.Null ? defaultValue : value.ToObject<T>();
            }
        }

        public void AddOrUpdateValue<T>(string key, T value)
        {
            lock (_Values)
            {
                _Values[key] = value == null ? JValue.CreateNull() : JToken.FromObject(value);
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_Path)));
                File.WriteAllText(_Path, _Values.ToString());
            }
        }
    }
}
