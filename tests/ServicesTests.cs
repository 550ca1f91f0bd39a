using System;
using System.Collections;
using System.IO;
using System.Linq;
using RenriLia.Data;
using RenriLia.Data.Serializable;
using RenriLia.Debug;
using RenriLia.Game;
using RenriLia.Services;
using UnityEngine;
using Xunit;

namespace RenriLia.Tests
{
    /// <summary>The services: Firebase's event queue, the cloud save's round trip, achievements.</summary>
    [Collection("Engine")]
    public class ServicesTests : IDisposable
    {
        private readonly string cloudFolder = NewFolder();

        public ServicesTests()
        {
            // The "cloud" keeps its own folder, so it survives a change of the local data folder.
            Environment.SetEnvironmentVariable("FIREBASE_DATABASE_PATH", cloudFolder);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("FIREBASE_DATABASE_PATH", null);
            Firebase.Auth.FirebaseAuth.DefaultInstance.SignOut();
        }

        private static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "renrilia-services-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>A fresh data folder and engine, and the services as a scene would make them.</summary>
        private static DebugSettings StartDevice()
        {
            TestWorld.FreshDevice();
            FirebaseSystem.instance = null;
            ProgressSystem.instance = null;
            AchievementsSystem.instance = null;

            DebugSettings settings = ScriptableObject.CreateInstance<DebugSettings>();
            DebugControlled.settings = settings;
            new GameObject("AchievementsSystem").AddComponent<AchievementsSystem>().settings =
                ScriptableObject.CreateInstance<AchievementSettings>();
            new GameObject("FirebaseSystem").AddComponent<FirebaseSystem>();
            new GameObject("ProgressSystem").AddComponent<ProgressSystem>();
            Engine.Frame();
            return settings;
        }

        private static string[] SentEvents()
        {
            string log = Path.Combine(Application.persistentDataPath, "firebase-analytics.log");
            return File.Exists(log) ? File.ReadAllLines(log) : new string[0];
        }

        [Fact]
        public void FirebaseEventIsSentOnlyOnSendEventsOrAtOnceWithFastEventSending()
        {
            DebugSettings settings = StartDevice();

            FirebaseSystem.instance.LogEvent(AnalyticsEventType.LifesEnded);
            Engine.Frames(5);
            Assert.DoesNotContain(SentEvents(), line => line.Contains("\"LifesEnded\""));

            FirebaseSystem.instance.SendEvents();
            Assert.Single(SentEvents(), line => line.Contains("\"LifesEnded\""));

            settings.fastEventSending = true;
            FirebaseSystem.instance.LogEventWithoutD2D(AnalyticsEventType.BuyLifes,
                new AnalyticsParameters.CostParameter(30).AsParameter());
            Assert.Single(SentEvents(), line => line.Contains("\"BuyLifes\"") && line.Contains("\"cost\":30"));
        }

        [Fact]
        public void ProgressSavedAndTakenBackOnAFreshDataFolderIsTheSame()
        {
            StartDevice();
            var signedIn = new Container<bool>(false);
            Assert.True(TestWorld.Run(FirebaseSystem.instance, FirebaseSystem.instance.Authorize("player-token", signedIn)));
            Assert.True(signedIn.Value);

            PlayerPrefs.SetInt("CoinsCount", 123);
            PlayerPrefs.SetInt("timePlayedInSeconds", 500);
            var prefs = new PlayerPrefsSerializable();
            prefs.AutoGet();
            prefs.SaveToLocal();
            var progressFile = new ProgressFile(new[] { 0, 1 }, 1, 2, 3, 4);
            progressFile.AddHistory(new LevelHistory { index = 1, score = 900, stars = 2 });
            progressFile.AddHistory(new LevelHistory { index = 2, score = 0, stars = 0 });
            progressFile.SaveToJSON();

            var saved = new Container<bool>(false);
            Assert.True(TestWorld.Run(ProgressSystem.instance, ProgressSystem.instance.SaveAndSendProgress(saved)));
            Assert.True(saved.Value);
            prefs.AutoGet();
            string savedPrefs = JsonUtility.ToJson(prefs);
            string savedProgress = JsonUtility.ToJson(Configurations.GetProgressFile());
            int savedTime = PlayerPrefs.GetInt("timePlayedInSeconds");

            StartDevice();
            Assert.True(TestWorld.Run(FirebaseSystem.instance, FirebaseSystem.instance.Authorize("player-token", signedIn)));
            Assert.Equal(savedTime, FirebaseSystem.instance.playedTime);
            Assert.NotEqual(123, PlayerPrefs.GetInt("CoinsCount", 0));

            var loaded = new Container<bool>(false);
            Assert.True(TestWorld.Run(ProgressSystem.instance, ProgressSystem.instance.GetAndReplace(loaded)));
            Assert.True(loaded.Value);
            var loadedPrefs = new PlayerPrefsSerializable();
            loadedPrefs.AutoGet();
            Assert.Equal(savedPrefs, JsonUtility.ToJson(loadedPrefs));
            Assert.Equal(savedProgress, JsonUtility.ToJson(Configurations.GetProgressFile()));
            Assert.Equal(savedTime, PlayerPrefs.GetInt("timePlayedInSeconds"));
        }

        [Fact]
        public void OpenAchievementReportsThatAchievementsId()
        {
            StartDevice();
            Social.ReportedProgress.Clear();

            new GameObject("Clouds").AddComponent<AchievementsManager>().RegisterCloudTap();
            AchievementsSystem.instance.OpenCityAchievement(City.London);

            Assert.Equal(new[] { GPGSIds.achievement_4, GPGSIds.achievement_15 },
                Social.ReportedProgress.Select(report => report.id).ToArray());
            Assert.All(Social.ReportedProgress, report => Assert.Equal(100.0, report.progress));
        }
    }
}
