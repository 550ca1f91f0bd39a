// Stand-in for the Firebase SDK: FirebaseAnalytics, written from the game's calls.
// Each event is appended as one JSON line to firebase-analytics.log under Application.persistentDataPath.
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public const string EventLevelUp = "level_up";
        public const string EventSpendVirtualCurrency = "spend_virtual_currency";
        public const string ParameterItemCategory = "item_category";
        public const string ParameterItemName = "item_name";
        public const string ParameterLevel = "level";
        public const string ParameterScore = "score";
        public const string ParameterValue = "value";
        public const string ParameterVirtualCurrencyName = "virtual_currency_name";

        internal const string LogFileName = "firebase-analytics.log";

        public static void LogEvent(string name)
        {
            LogEvent(name, new Parameter[0]);
        }

        /// <summary>Appends {"event": name, "parameters": {name: value, ...}} as one line.</summary>
        public static void LogEvent(string name, params Parameter[] parameters)
        {
            // Any event name and parameter names are written as given; Firebase Analytics limits
            // their length and characters, which this stub never checks.
            var buffer = new MemoryStream();
            var options = new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
            using (var writer = new Utf8JsonWriter(buffer, options))
            {
                writer.WriteStartObject();
                writer.WriteString("event", name);
                writer.WriteStartObject("parameters");
                if (parameters != null)
                {
                    foreach (Parameter parameter in parameters)
                    {
                        if (parameter == null)
                            continue;
                        writer.WritePropertyName(parameter.name ?? "");
                        if (parameter.value is long)
                            writer.WriteNumberValue((long)parameter.value);
                        else if (parameter.value is double && double.IsFinite((double)parameter.value))
                            writer.WriteNumberValue((double)parameter.value);
                        else if (parameter.value is double)
                            writer.WriteStringValue(parameter.value.ToString());
                        else
                            writer.WriteStringValue((string)parameter.value);
                    }
                }
                writer.WriteEndObject();
                writer.WriteEndObject();
            }
            string path = Path.Combine(UnityEngine.Application.persistentDataPath, LogFileName);
            File.AppendAllText(path, Encoding.UTF8.GetString(buffer.ToArray()) + "\n");
        }
    }
}
