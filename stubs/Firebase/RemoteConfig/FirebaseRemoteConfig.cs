// Stand-in for the Firebase SDK: FirebaseRemoteConfig, written from the game's calls.
// The "server" is the JSON object in remote-config.json under Application.persistentDataPath (a missing
// file is the config data written for this project, src/Resources/RemoteConfig.json). FetchAsync reads it,
// ActivateFetched makes what was fetched active, and before any activation the active values are those
// the file held when first read (the config that an earlier run activated). A key that is not there reads as "".
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;

namespace Firebase.RemoteConfig
{
    public static class FirebaseRemoteConfig
    {
        internal const string FileName = "remote-config.json";

        static Dictionary<string, string> active;
        static string activeSource;
        static Dictionary<string, string> fetched;

        static string ConfigPath
        {
            get { return Path.Combine(UnityEngine.Application.persistentDataPath, FileName); }
        }

        public static ConfigValue GetValue(string key)
        {
            string path = ConfigPath;
            if (active == null || activeSource != path)
            {
                active = Read(path);
                activeSource = path;
            }
            string text;
            if (key != null && active.TryGetValue(key, out text))
                return new ConfigValue(text);
            return new ConfigValue("");
        }

        public static Task FetchAsync(TimeSpan cacheExpiration)
        {
            try
            {
                fetched = Read(ConfigPath);
                return Task.CompletedTask;
            }
            catch (Exception exception)
            {
                return Task.FromException(exception);
            }
        }

        /// <summary>Makes the last fetched values active; false when nothing was fetched since.</summary>
        public static bool ActivateFetched()
        {
            if (fetched == null)
                return false;
            active = fetched;
            activeSource = ConfigPath;
            fetched = null;
            return true;
        }

        static Dictionary<string, string> Read(string path)
        {
            var values = new Dictionary<string, string>();
            // Without a file of this device's own, the config data written for this project (src/Resources/RemoteConfig.json).
            UnityEngine.TextAsset published = File.Exists(path) ? null : UnityEngine.Resources.Load<UnityEngine.TextAsset>("RemoteConfig");
            if (!File.Exists(path) && published == null)
                return values;
            using (JsonDocument document = JsonDocument.Parse(published != null ? published.text : File.ReadAllText(path)))
            {
                if (document.RootElement.ValueKind != JsonValueKind.Object)
                    throw new FirebaseException(path + " must hold a JSON object");
                foreach (JsonProperty property in document.RootElement.EnumerateObject())
                {
                    switch (property.Value.ValueKind)
                    {
                        case JsonValueKind.String:
                            values[property.Name] = property.Value.GetString();
                            break;
                        case JsonValueKind.True:
                            values[property.Name] = "true";
                            break;
                        case JsonValueKind.False:
                            values[property.Name] = "false";
                            break;
                        case JsonValueKind.Null:
                            break;
                        default:
                            values[property.Name] = property.Value.GetRawText();
                            break;
                    }
                }
            }
            return values;
        }
    }
}
