// Stand-in for the Unity engine: UnityEngine.Analytics.Analytics, written from the game's calls.
// Each custom event is appended as one JSON line to unity-analytics.log under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        internal const string LogFileName = "unity-analytics.log";

        public static void CustomEvent(string customEventName)
        {
            CustomEvent(customEventName, null);
        }

        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            var options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
            string line = JsonSerializer.Serialize(new Dictionary<string, object>
            {
                { "event", customEventName }, { "parameters", eventData ?? new Dictionary<string, object>() }
            }, options);
            File.AppendAllText(Path.Combine(Application.persistentDataPath, LogFileName), line + "\n");
        }
    }
}
