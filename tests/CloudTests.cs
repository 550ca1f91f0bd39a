/*
 * Drives sign-in, cloud save and load, auto sync at boot, the ad fish and the bonus city through
 * real scene boots and taps. The cloud lives in a per-test temporary folder named by
 * FIREBASE_DATABASE_PATH. The constructor builds a fresh device, points the cloud there and signs
 * out. Dispose clears the variable, signs out, resets the unanswered sign-in switch and then fails
 * the test if the engine logged any error. Because the cloud folder outlives
 * TestWorld.FreshDevice, one test can play two or three devices against the same cloud.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using Firebase.Auth;
using GooglePlayGames;
using RenriLia.Data;
using RenriLia.Data.Serializable;
using RenriLia.Host;
using RenriLia.Services;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace RenriLia.Tests
{
    /// <summary>Sign-in, the cloud save and the parts that reach the stand-in server, through the real scenes and taps.</summary>
    [Collection("Engine")]
    public class CloudTests : IDisposable
    {
        public CloudTests()
        {
            TestWorld.FreshDevice();
            Player.Setup();
            // The "cloud" keeps its own folder, so it survives a change of the local data folder.
            string cloud = Path.Combine(Path.GetTempPath(), "renrilia-cloud-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(cloud);
            // Each test gets its own folder named by a new GUID, so no cloud data carries from one
            // test into the next.
            Environment.SetEnvironmentVariable("FIREBASE_DATABASE_PATH", cloud);
            // Signing out here keeps a session from an earlier test from carrying into this one.
            FirebaseAuth.DefaultInstance.SignOut();
        }

        public void Dispose()
        {
            // Dispose runs even after a failed assertion, so the variable and the unanswered
            // switch cannot leak into the next test of the shared Engine collection.
            Environment.SetEnvironmentVariable("FIREBASE_DATABASE_PATH", null);
            FirebaseAuth.DefaultInstance.SignOut();
            PlayGamesPlatform.TestOnlyLeaveSignInUnanswered = false;
            // This check comes last, so a test fails on any error the scenes logged even when
            // every assertion passed.
            Assert.Empty(Engine.Errors);
        }

        /// <summary>Another device (a fresh data folder), signed out, booted to the map.</summary>
        private static void NewDeviceToMap()
        {
            TestWorld.FreshDevice();
            // The sign-out follows FreshDevice so the new device starts without the old one's
            // session.
            FirebaseAuth.DefaultInstance.SignOut();
            FlowTests.BootToMap();
        }

        private static void OpenSyncPanel()
        {
            // Each tap is asserted, so a missing or hidden button fails here rather than at a
            // later wait.
            Assert.True(Player.Tap("SettingsButton"));
            Assert.True(Player.Tap("SyncButton"));
        }

        private static bool Shows(string name)
        {
            GameObject found = GameObject.Find(name);
            // False when the object is not found or sits in an inactive branch; a found object
            // without a Text component makes GetComponent return null, and this line then throws.
            return found != null && found.activeInHierarchy && found.GetComponent<Text>().enabled;
        }

        private static string TextOf(string name)
        {
            // Unlike Shows there is no null check, so a name that is not found throws and fails
            // the calling test.
            return GameObject.Find(name).GetComponent<Text>().text;
        }

        [Fact]
        public void SyncPanelSavesAndAFreshDeviceLoadsTheProgressBackAfterTheNewerCloudWarning()
        {
            FlowTests.BootToMap();
            // These PlayerPrefs values travel with the cloud save; timePlayedInSeconds is the
            // figure the later save warning and auto sync compare.
            PlayerPrefs.SetInt("CoinsCount", 321);
            PlayerPrefs.SetInt("timePlayedInSeconds", 600);
            var progress = Configurations.GetProgressFile();
            progress.AddHistory(new LevelHistory { index = 1, score = 900, stars = 2 });
            // SaveToJSON writes the new history entry to the local progress file so that the save
            // below picks it up.
            progress.SaveToJSON();
            OpenSyncPanel();
            Assert.True(Player.Tap("SyncSave"));
            Assert.True(Engine.RunUntil(() => Shows("SyncSuccessSave"), 50));
            // A successful save must not also show the no-authorization notice.
            Assert.False(Shows("SyncErrorNoAuthorization"));
            // The notice's own OK closes it.
            Assert.True(Player.Tap("SyncOk"));
            // The notice counts as closed once GameObject.Find, which only returns active objects,
            // no longer finds it.
            Assert.True(Engine.RunUntil(() => GameObject.Find("SyncNoticePanel") == null, 50));

            NewDeviceToMap();
            // The fresh device must not already hold the saved coins, or the load below would
            // prove nothing.
            Assert.NotEqual(321, PlayerPrefs.GetInt("CoinsCount", 0));
            OpenSyncPanel();
            // Saving over the cloud's longer game asks first.
            Assert.True(Player.Tap("SyncSave"));
            // The cloud holds 600 seconds played, so the save stops at a warning and the notice
            // panel stays closed meanwhile.
            Assert.True(Engine.RunUntil(() => Shows("SyncWarningSave"), 50));
            Assert.Null(GameObject.Find("SyncNoticePanel"));

            Assert.True(Player.Tap("SyncLoad"));
            Assert.True(Engine.RunUntil(() => Shows("SyncSuccessLoad"), 50));
            // Both the PlayerPrefs coins and the progress file's history come back, so the load
            // restores both stores.
            Assert.Equal(321, PlayerPrefs.GetInt("CoinsCount", 0));
            Assert.Equal(2, Configurations.GetProgressFile().levelsHistory.Single(h => h.index == 1).stars);

            // The map object is caught before the tap; it reads as null only once that map is
            // gone, so the wait proves that OK reloaded the map rather than leaving it in place.
            GameObject oldMap = GameObject.Find("MapReferences");
            Assert.True(Player.Tap("SyncOk"));
            Assert.True(Engine.RunUntil(() => oldMap == null && FlowTests.ActiveScene == MapScene.Name, 50));
        }

        [Fact]
        public void AutoSyncAtBootLetsTheLongerPlayedSideWin()
        {
            FlowTests.BootToMap();
            PlayerPrefs.SetInt("CoinsCount", 777);
            PlayerPrefs.SetInt("timePlayedInSeconds", 5000);
            // The first device puts 5000 seconds and 777 coins into the cloud.
            OpenSyncPanel();
            Assert.True(Player.Tap("SyncSave"));
            Assert.True(Engine.RunUntil(() => Shows("SyncSuccessSave"), 50));

            // The cloud played longer: its progress replaces this device's.
            TestWorld.FreshDevice();
            // IsAutoSynchActive turns on the comparison at boot, and this device claims only 100
            // seconds against the cloud's 5000.
            PlayerPrefs.SetInt("IsAutoSynchActive", 1);
            PlayerPrefs.SetInt("CoinsCount", 5);
            PlayerPrefs.SetInt("timePlayedInSeconds", 100);
            FlowTests.BootToMap();
            Assert.Equal(777, PlayerPrefs.GetInt("CoinsCount", 0));
            // The check is at least 5000 rather than exactly 5000, since play time can grow during
            // the boot.
            Assert.True(PlayerPrefs.GetInt("timePlayedInSeconds", 0) >= 5000);

            // This device played longer: its progress goes to the cloud.
            TestWorld.FreshDevice();
            PlayerPrefs.SetInt("IsAutoSynchActive", 1);
            PlayerPrefs.SetInt("CoinsCount", 888);
            PlayerPrefs.SetInt("timePlayedInSeconds", 9000);
            FlowTests.BootToMap();
            // With 9000 seconds against the cloud's 5000, the local coins stay and the cloud is
            // overwritten instead.
            Assert.Equal(888, PlayerPrefs.GetInt("CoinsCount", 0));
            // Container carries the coroutine's answer out; Run must finish and CheckPlayedTime
            // must set it true before playedTime is read as the cloud's figure.
            var checkedTime = new Container<bool>(false);
            Assert.True(TestWorld.Run(FirebaseSystem.instance, FirebaseSystem.instance.CheckPlayedTime(checkedTime)) && checkedTime.Value);
            Assert.True(FirebaseSystem.instance.playedTime >= 9000);
        }

        [Fact]
        public void BootSignsInAndReachesTheMapAndWithoutAnAnswerGoesOnFromTheTimeoutPanel()
        {
            FlowTests.BootToMap();
            // A plain boot signs in, and the provider is Google.
            Assert.True(FirebaseSystem.instance.isAuthorized);
            Assert.Equal(FirebaseSystem.FirebaseAuthProvider.Google, FirebaseSystem.instance.CurrentAuthProvider);
            // Signed out, a save signs in again; a later try waits for its own answer, which does not come.
            OpenSyncPanel();
            // Round 0 answers the sign-in, so the save signs in again; round 1 leaves it
            // unanswered, so after 50 frames the player is still signed out.
            for (int i = 0; i < 2; i++)
            {
                FirebaseAuth.DefaultInstance.SignOut();
                PlayGamesPlatform.TestOnlyLeaveSignInUnanswered = i == 1;
                Assert.True(Player.Tap("SyncSave"));
                Player.Frames(50);
                Assert.Equal(i == 0, FirebaseSystem.instance.isAuthorized);
                // The result of this tap is left unchecked so that both rounds can close whatever
                // notice is open.
                Player.Tap("SyncOk");
            }

            TestWorld.FreshDevice();
            FirebaseAuth.DefaultInstance.SignOut();
            PlayGamesPlatform.TestOnlyLeaveSignInUnanswered = true;
            PlayerPrefs.SetInt("notFirstStart", 1);
            Player.Boot();
            Assert.Equal(Player.FirstScene, FlowTests.ActiveScene);
            // Yes is the way on from the timeout panel; the map must follow within 600 frames
            // while the player stays signed out.
            Assert.True(Player.Tap("Yes"));
            Assert.True(Engine.RunUntil(() => FlowTests.ActiveScene == MapScene.Name, 600));
            Assert.False(FirebaseSystem.instance.isAuthorized);
        }

        [Fact]
        public void FacebookPathOfSyncPanelSignsInAndTheStatusAndVersionShowAndCopyItsId()
        {
            FlowTests.BootToMap();
            FirebaseAuth.DefaultInstance.SignOut();
            OpenSyncPanel();
            Assert.True(Player.Tap("SyncFacebook"));
            // The loading overlay going away marks the end of the sign-in, and no notice panel may
            // be open after it.
            Assert.True(Engine.RunUntil(() => GameObject.Find("SyncLoading") == null, 50));
            Assert.Null(GameObject.Find("SyncNoticePanel"));
            Assert.Equal(FirebaseSystem.FirebaseAuthProvider.Facebook, FirebaseSystem.instance.CurrentAuthProvider);

            // Opened again, the status and the version show the new sign-in.
            Assert.True(Player.Tap("CloseSync"));
            Assert.True(Player.Tap("CloseSettings"));
            Player.Frames(30);
            OpenSyncPanel();
            string id = FirebaseSystem.instance.GetPlayerID();
            string status = TextOf("AuthStatusText");
            // The status puts a line break and a space before ID and no space after the colon,
            // while the version string below has spaces on both sides; both end in the same player
            // ID.
            Assert.Equal("Signed in with Facebook\n ID:" + id, status);
            Assert.True(Player.Tap("CopyAuthStatus"));
            // The clipboard is read back to check that the copy is exactly the status text.
            Assert.Equal(status, UniClipboard.GetText());
            Assert.True(Player.Tap("Version"));
            Assert.Equal("v" + Application.version + " ID: " + id, UniClipboard.GetText());
        }

        [Fact]
        public void AdFishShowsWithTheServerUpPaysAGoldfishAndStaysHiddenWithItDown()
        {
            FlowTests.BootToMap();
            // The fish is held so its activeSelf can still be read once it is hidden, when
            // GameObject.Find would no longer return it.
            GameObject fish = GameObject.Find("AdFish");
            Assert.True(fish.activeSelf);
            int fishCount = CoinsManager.CoinsCount;
            Assert.True(Player.Tap("AdFish"));
            Assert.True(Engine.RunUntil(() => GameObject.Find("WatchAd").GetComponent<Button>().interactable, 50));
            Assert.True(Player.Tap("WatchAd"));
            // One watched ad adds exactly one to CoinsCount, and the fish hides.
            Assert.Equal(fishCount + 1, CoinsManager.CoinsCount);
            Assert.False(fish.activeSelf);

            // With the server stopped, a new boot must leave AdFish absent or inactive;
            // GameObject.Find reports both cases as null.
            Server.Stop();
            TestWorld.FreshDevice();
            FlowTests.BootToMap();
            Assert.Null(GameObject.Find("AdFish"));
        }

        [Fact]
        public void BonusCityButtonShowsWhileTheEventRunsAndTheCityProgressResetsAtExpiry()
        {
            // An event of one day that started a day ago, less half a minute.
            string format = "yyyy/MM/dd HH:mm:ss zzz";
            // The start is a day ago plus 30 seconds and the duration is one day, so the event
            // ends about 30 seconds after boot; the date is written in the invariant culture with
            // its zone offset.
            File.WriteAllText(Path.Combine(Application.persistentDataPath, "remote-config.json"),
                "{ \"bonusCity_start_dateTime\": \"" + DateTime.Now.AddDays(-1).AddSeconds(30).ToString(format, CultureInfo.InvariantCulture)
                + "\", \"bonusCity_duration\": 1, \"bonusCity_periodicity\": 7, \"bonusCity_content\": \"100gf\", \"bonusCity_storyLineString\": \"1+2\" }");
            // Level 1001 gets a history entry and 1002 must be open while the event runs; both are
            // the city progress expected to reset at expiry.
            var progress = new ProgressFile(new[] { 0 }, 1, 1001, 1002);
            progress.AddHistory(new LevelHistory { index = 1001, score = 500, stars = 2 });
            progress.SaveToJSON();
            FlowTests.BootToMap();

            GameObject button = GameObject.Find("PromoCityButton");
            Assert.True(button.activeSelf);
            // Under a minute is left, so the countdown starts with zero hours and zero minutes.
            Assert.StartsWith("00:00:", button.transform.Find("ExpireTime").GetComponent<Text>().text);
            Assert.Contains(1002, Configurations.GetProgressFile().openLevelIndexes);
            // The 2000 bound leaves room for the roughly 30 seconds left, and the button hiding
            // marks the expiry.
            Assert.True(Engine.RunUntil(() => !button.activeSelf, 2000));
            ProgressFile after = Configurations.GetProgressFile();
            // After expiry, the stored progress no longer has 1002 open or any history for 1001.
            Assert.DoesNotContain(1002, after.openLevelIndexes);
            Assert.DoesNotContain(after.levelsHistory, h => h.index == 1001);
        }
    }
}
