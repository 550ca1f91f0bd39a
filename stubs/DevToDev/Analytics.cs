// Stand-in for the devtodev SDK: DevToDev.Analytics, written from the game's calls.
// Each event is appended as one JSON line, {"event": name, "parameters": {...}}, to devtodev.log under
// Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace DevToDev
{
    public static class Analytics
    {
        internal const string LogFileName = "devtodev.log";

        public static void CustomEvent(string eventName, CustomEventParams eventParams)
        {
            var parameters = new Dictionary<string, object>();
            if (eventParams != null)
            {
                foreach (KeyValuePair<string, string> pair in eventParams.parameters)
                    parameters[pair.Key ?? ""] = pair.Value;
            }
            Write(eventName, parameters);
        }

        public static void SocialNetworkConnect(SocialNetwork socialNetwork)
        {
            Write("SocialNetworkConnect", new Dictionary<string, object> { { "socialNetwork", socialNetwork.ToString() } });
        }

        public static void StartProgressionEvent(string locationName, LocationEventParams eventParams)
        {
            Write("StartProgressionEvent", Describe(locationName, eventParams));
        }

        public static void EndProgressionEvent(string locationName, LocationEventParams eventParams)
        {
            Write("EndProgressionEvent", Describe(locationName, eventParams));
        }

        public static void LevelUp(int level, Dictionary<string, int> resources)
        {
            Write("LevelUp", new Dictionary<string, object> { { "level", level }, { "resources", resources } });
        }

        public static void CurrentLevel(int level)
        {
            Write("CurrentLevel", new Dictionary<string, object> { { "level", level } });
        }

        public static void Tutorial(int step)
        {
            Write("Tutorial", new Dictionary<string, object> { { "step", step } });
        }

        public static void CurrencyAccrual(int amount, string currencyName, AccrualType accrualType)
        {
            Write("CurrencyAccrual", new Dictionary<string, object>
            {
                { "amount", amount }, { "currencyName", currencyName }, { "accrualType", accrualType.ToString() }
            });
        }

        public static void InAppPurchase(string purchaseId, string purchaseType, int purchaseAmount, int purchasePrice, string purchaseCurrency)
        {
            Write("InAppPurchase", new Dictionary<string, object>
            {
                { "purchaseId", purchaseId }, { "purchaseType", purchaseType }, { "purchaseAmount", purchaseAmount },
                { "purchasePrice", purchasePrice }, { "purchaseCurrency", purchaseCurrency }
            });
        }

        public static void RealPayment(string paymentId, float inAppPrice, string inAppName, string inAppCurrencyISOCode)
        {
            Write("RealPayment", new Dictionary<string, object>
            {
                { "paymentId", paymentId }, { "inAppPrice", inAppPrice }, { "inAppName", inAppName },
                { "inAppCurrencyISOCode", inAppCurrencyISOCode }
            });
        }

        static Dictionary<string, object> Describe(string locationName, LocationEventParams eventParams)
        {
            var parameters = new Dictionary<string, object> { { "location", locationName } };
            if (eventParams != null)
            {
                if (eventParams.source != null)
                    parameters["source"] = eventParams.source;
                if (eventParams.successfulCompletion.HasValue)
                    parameters["successfulCompletion"] = eventParams.successfulCompletion.Value;
                if (eventParams.spent != null)
                    parameters["spent"] = eventParams.spent;
                if (eventParams.earned != null)
                    parameters["earned"] = eventParams.earned;
            }
            return parameters;
        }

        static void Write(string name, Dictionary<string, object> parameters)
        {
            var options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
            string line = JsonSerializer.Serialize(new Dictionary<string, object> { { "event", name }, { "parameters", parameters } }, options);
            // Each call appends to the file synchronously and nothing goes over the network,
            // unlike the devtodev SDK, which delivers events to its servers.
            File.AppendAllText(Path.Combine(UnityEngine.Application.persistentDataPath, LogFileName), line + "\n");
        }
    }
}
