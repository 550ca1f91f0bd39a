// Stand-in for the AppMetrica (Yandex) SDK: AppMetrica.Instance.ReportEvent, for the game's analytics system.
// Each event is appended as one JSON line, {"event": name, "parameters": {...}}, to appmetrica.log under
// Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

public class AppMetrica
{
    internal const string LogFileName = "appmetrica.log";

    static readonly AppMetrica instance = new AppMetrica();

    AppMetrica()
    {
    }

    public static AppMetrica Instance
    {
        get { return instance; }
    }

    public void ReportEvent(string message)
    {
        ReportEvent(message, null);
    }

    public void ReportEvent(string message, Dictionary<string, object> parameters)
    {
        var options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        string line = JsonSerializer.Serialize(new Dictionary<string, object>
        {
            { "event", message }, { "parameters", parameters ?? new Dictionary<string, object>() }
        }, options);
        File.AppendAllText(Path.Combine(UnityEngine.Application.persistentDataPath, LogFileName), line + "\n");
    }
}
