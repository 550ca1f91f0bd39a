// Stand-in for the Unity engine: UnityEngine.Social, written from the game's calls.
// localUser is the active platform's user (Play Games once PlayGamesPlatform.Activate ran). What is
// reported and opened is recorded for the tests to read, and appended as one JSON line to social.log
// under Application.persistentDataPath; reporting calls back success.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        internal static ILocalUser activeLocalUser;

        /// <summary>Every ReportProgress call, in order.</summary>
        public static readonly List<(string id, double progress)> ReportedProgress = new List<(string id, double progress)>();

        /// <summary>How many times the achievements UI was opened.</summary>
        public static int AchievementsUIOpenCount { get; private set; }

        public static ILocalUser localUser
        {
            get
            {
                if (activeLocalUser == null)
                    activeLocalUser = new LocalUser();
                return activeLocalUser;
            }
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            ReportedProgress.Add((achievementID, progress));
            Write("ReportProgress", new Dictionary<string, object> { { "id", achievementID }, { "progress", progress } });
            if (callback != null)
                callback(true);
        }

        public static void ShowAchievementsUI()
        {
            AchievementsUIOpenCount++;
            Write("ShowAchievementsUI", new Dictionary<string, object>());
        }

        static void Write(string name, Dictionary<string, object> parameters)
        {
            var options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
            string line = JsonSerializer.Serialize(new Dictionary<string, object> { { "event", name }, { "parameters", parameters } }, options);
            File.AppendAllText(Path.Combine(Application.persistentDataPath, "social.log"), line + "\n");
        }
    }
}
