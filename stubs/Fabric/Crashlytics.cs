// Stand-in for the Fabric Crashlytics SDK: Crashlytics, written from the game's calls.
// Each call is appended as one JSON line to crashlytics.log under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace Fabric.Crashlytics
{
    public static class Crashlytics
    {
        internal const string LogFileName = "crashlytics.log";

        public static void Log(string message)
        {
            Write(new Dictionary<string, string> { { "log", message } });
        }

        public static void SetKeyValue(string key, string value)
        {
            Write(new Dictionary<string, string> { { "key", key }, { "value", value } });
        }

        static void Write(Dictionary<string, string> entry)
        {
            var options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
            File.AppendAllText(Path.Combine(UnityEngine.Application.persistentDataPath, LogFileName),
                JsonSerializer.Serialize(entry, options) + "\n");
        }
    }
}
