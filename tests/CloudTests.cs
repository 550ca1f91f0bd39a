using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using Firebase.Auth;
using GooglePlayGames;
using RenriLia.Data;
using RenriLia.Data.Serializable;
using RenriLia.Graphics;
using RenriLia.Host;
using RenriLia.Interface;
using RenriLia.Miscellaneous;
using RenriLia.Services;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace RenriLia.Tests
{
    /// <summary>
    /// Sign-in, the cloud save and the parts that reach the stand-in server. The scenes that hold these
    /// objects belong to the flow's builders; until they are there, each test builds its objects as the
    /// scene would.
    /// </summary>
    [Collection("Engine")]
    public class CloudTests : IDisposable
    {
        public CloudTests()
        {
            TestWorld.FreshDevice();
            Player.Setup();
            Server.Start();
            // The "cloud" keeps its own folder, so it survives a change of the local data folder.
            string cloud = Path.Combine(Path.GetTempPath(), "renrilia-cloud-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(cloud);
            Environment.SetEnvironmentVariable("FIREBASE_DATABASE_PATH", cloud);
            FirebaseAuth.DefaultInstance.SignOut();
            if (!Scenes.Has(Player.FirstScene))
                SceneManager.Register(Player.FirstScene, BuildAuthorization);
            foreach (string next in new[] { "MainLoading", "MainMap" })
                if (!Scenes.Has(next))
                    SceneManager.Register(next, () => { });
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("FIREBASE_DATABASE_PATH", null);
            FirebaseAuth.DefaultInstance.SignOut();
            PlayGamesPlatform.TestOnlyLeaveSignInUnanswered = false;
        }

        /// <summary>The Authorization scene: its persistent singletons, the loading bar and the timeout panel.</summary>
        private static void BuildAuthorization()
        {
            Persistent.Create();
            // GooglePlayServicesSystem keeps no object of its own across scenes: it sits on FirebaseSystem's.
            UnityEngine.Object.FindObjectOfType<FirebaseSystem>().gameObject.AddComponent<GooglePlayServicesSystem>();
            new GameObject("FacebookSystem").AddComponent<FacebookSystem>();
            GameObject scene = new GameObject("AuthorizationScene");
            GameObject timeout = Inspector.Panel(scene, "TimeoutPanel");
            timeout.AddComponent<Animator>();
            timeout.AddComponent<PanelControler>();
            YesNoPanel timeoutPanel = timeout.AddComponent<YesNoPanel>().Set("onYes", new UnityEvent()).Set("onNo", new UnityEvent())
                .Set("yesButton", Inspector.Button(timeout, "Yes")).Set("noButton", Inspector.Button(timeout, "No"));
            scene.AddComponent<RenriLia.Miscellaneous.AuthorizationScene>().Set("loadingSlider", Inspector.Add<Slider>(scene, "LoadingSlider"))
                .Set("connectionTimeoutInSec", 5f).Set("timeoutPanel", timeoutPanel);
        }

        /// <summary>A device that has been booted: the Authorization scene ran and handed on to MainLoading.</summary>
        private static void Boot()
        {
            SceneManager.LoadNow(Player.FirstScene, LoadSceneMode.Single);
            Assert.True(Engine.RunUntil(() => Loaded("MainLoading"), 100), "Authorization never handed on to MainLoading");
        }

        private static bool Loaded(string scene)
        {
            return SceneManager.LoadedSceneNames.Contains(scene);
        }

        private static bool Run(MonoBehaviour owner, IEnumerator routine)
        {
            bool done = false;
            owner.StartCoroutine(Then(routine, () => done = true));
            return Engine.RunUntil(() => done, 100);
        }

        private static IEnumerator Then(IEnumerator routine, Action after)
        {
            yield return routine;
            after();
        }

        /// <summary>SyncPanel with its notice and warning panels, as the map holds it.</summary>
        private static SyncPanel BuildSyncPanel()
        {
            SyncPanel syncPanel = null;
            Engine.Build(() =>
            {
                GameObject root = new GameObject("SyncPanel");
                GameObject notice = Inspector.Panel(root, "SyncNoticePanel");
                notice.AddComponent<SyncNoticePanel>().Set("errorText", Inspector.Text(notice, "Error"))
                    .Set("successSaveText", Inspector.Text(notice, "Saved")).Set("successLoadText", Inspector.Text(notice, "Loaded"))
                    .Set("errorNoSaveText", Inspector.Text(notice, "NoSave")).Set("errorNoAuthorizationText", Inspector.Text(notice, "NoAuthorization"))
                    .Set("okButton", Inspector.Button(notice, "Ok"));
                GameObject warning = Inspector.Panel(root, "SyncWarningPanel");
                warning.AddComponent<Animator>();
                warning.AddComponent<PanelControler>();
                syncPanel = root.AddComponent<SyncPanel>();
                warning.AddComponent<SyncWarningPanel>().Set("warningSaveText", Inspector.Text(warning, "SaveWarning"))
                    .Set("warningLoadText", Inspector.Text(warning, "LoadWarning")).Set("syncPanel", syncPanel)
                    .Set("yesButton", Inspector.Button(warning, "Yes"));
                syncPanel.Set("syncNoticePanel", notice.GetComponent<SyncNoticePanel>()).Set("syncWarningPanel", warning.GetComponent<SyncWarningPanel>())
                    .Set("authorizedPanel", Inspector.Child(root, "Authorized")).Set("nonAuthorizedPanel", Inspector.Child(root, "NonAuthorized"))
                    .Set("loadngImage", Inspector.Panel(root, "Loading"));
            });
            Player.Frames(1);
            return syncPanel;
        }

        private static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(owner);
        }

        [Fact]
        public void SyncPanelSavesAndAFreshDeviceLoadsTheProgressBackAfterTheNewerCloudWarning()
        {
            Boot();
            PlayerPrefs.SetInt("CoinsCount", 321);
            PlayerPrefs.SetInt("timePlayedInSeconds", 600);
            var progress = new ProgressFile(new[] { 0 }, 1, 2);
            progress.AddHistory(new LevelHistory { index = 1, score = 900, stars = 2 });
            progress.SaveToJSON();
            SyncPanel syncPanel = BuildSyncPanel();
            SyncNoticePanel notice = Field<SyncNoticePanel>(syncPanel, "syncNoticePanel");

            syncPanel.TryToSave();
            Assert.True(Engine.RunUntil(() => notice.gameObject.activeSelf, 20));
            Assert.True(Field<Text>(notice, "successSaveText").enabled);

            TestWorld.FreshDevice();
            FirebaseAuth.DefaultInstance.SignOut();
            Boot();
            Assert.NotEqual(321, PlayerPrefs.GetInt("CoinsCount", 0));
            syncPanel = BuildSyncPanel();
            notice = Field<SyncNoticePanel>(syncPanel, "syncNoticePanel");
            SyncWarningPanel warning = Field<SyncWarningPanel>(syncPanel, "syncWarningPanel");

            // Saving over the cloud's longer game asks first.
            syncPanel.TryToSave();
            Assert.True(Engine.RunUntil(() => warning.gameObject.activeSelf, 20));
            Assert.True(Field<Text>(warning, "warningSaveText").enabled);
            Assert.False(notice.gameObject.activeSelf);

            syncPanel.TryToLoad();
            Assert.True(Engine.RunUntil(() => notice.gameObject.activeSelf, 20));
            Assert.True(Field<Text>(notice, "successLoadText").enabled);
            Assert.Equal(321, PlayerPrefs.GetInt("CoinsCount", 0));
            Assert.Equal(2, Configurations.GetProgressFile().levelsHistory.Single(h => h.index == 1).stars);

            Field<Button>(notice, "okButton").Press();
            Assert.True(Engine.RunUntil(() => Loaded("MainMap"), 10));
        }

        [Fact]
        public void AutoSyncAtBootLetsTheLongerPlayedSideWin()
        {
            Boot();
            PlayerPrefs.SetInt("CoinsCount", 777);
            PlayerPrefs.SetInt("timePlayedInSeconds", 5000);
            var saved = new Container<bool>(false);
            Assert.True(Run(ProgressSystem.instance, ProgressSystem.instance.SaveAndSendProgress(saved)) && saved.Value);

            // The cloud played longer: its progress replaces this device's.
            TestWorld.FreshDevice();
            PlayerPrefs.SetInt("IsAutoSynchActive", 1);
            PlayerPrefs.SetInt("CoinsCount", 5);
            PlayerPrefs.SetInt("timePlayedInSeconds", 100);
            Boot();
            Assert.Equal(777, PlayerPrefs.GetInt("CoinsCount", 0));
            Assert.True(PlayerPrefs.GetInt("timePlayedInSeconds", 0) >= 5000);

            // This device played longer: its progress goes to the cloud.
            TestWorld.FreshDevice();
            PlayerPrefs.SetInt("IsAutoSynchActive", 1);
            PlayerPrefs.SetInt("CoinsCount", 888);
            PlayerPrefs.SetInt("timePlayedInSeconds", 9000);
            Boot();
            Assert.Equal(888, PlayerPrefs.GetInt("CoinsCount", 0));
            Assert.True(Run(FirebaseSystem.instance, FirebaseSystem.instance.CheckPlayedTime(saved)) && saved.Value);
            Assert.True(FirebaseSystem.instance.playedTime >= 9000);
        }

        [Fact]
        public void BootSignsInWithPlayGamesAndHandsOnToMainLoading()
        {
            Boot();

            Assert.Equal(FirebaseSystem.FirebaseAuthProvider.Google, FirebaseSystem.instance.CurrentAuthProvider);
            Assert.NotNull(FirebaseSystem.instance.GetPlayerID());
        }

        [Fact]
        public void BootWithTheSignInUnansweredGoesOnFromTheTimeoutPanel()
        {
            PlayGamesPlatform.TestOnlyLeaveSignInUnanswered = true;
            SceneManager.LoadNow(Player.FirstScene, LoadSceneMode.Single);
            YesNoPanel timeoutPanel = Field<YesNoPanel>(UnityEngine.Object.FindObjectOfType<RenriLia.Miscellaneous.AuthorizationScene>(), "timeoutPanel");

            Assert.True(Engine.RunUntil(() => timeoutPanel.gameObject.activeSelf, 400));
            Assert.False(Loaded("MainLoading"));
            Field<Button>(timeoutPanel, "yesButton").Press();

            Assert.True(Engine.RunUntil(() => Loaded("MainLoading"), 10));
            Assert.False(FirebaseSystem.instance.isAuthorized);
        }

        [Fact]
        public void FacebookPathOfSyncPanelSignsInAndTheStatusShowsItsId()
        {
            Boot();
            FirebaseAuth.DefaultInstance.SignOut();
            SyncPanel syncPanel = BuildSyncPanel();

            syncPanel.TryToAuthFacebook();
            GameObject loading = Field<GameObject>(syncPanel, "loadngImage");
            Assert.True(Engine.RunUntil(() => !loading.activeSelf, 20));
            Assert.False(Field<SyncNoticePanel>(syncPanel, "syncNoticePanel").gameObject.activeSelf);
            Assert.Equal(FirebaseSystem.FirebaseAuthProvider.Facebook, FirebaseSystem.instance.CurrentAuthProvider);

            string id = FirebaseSystem.instance.GetPlayerID();
            GameObject status = Inspector.Panel(null, "AuthStatusPanel");
            AuthStatusPanel statusPanel = status.AddComponent<AuthStatusPanel>().Set("authProviderImage", Inspector.Add<Image>(status, "Provider"))
                .Set("authStatusText", Inspector.Text(status, "Status")).Set("authWithLocID", "AuthWith").Set("providerSprites", new Sprite[2]);
            status.SetActive(true);
            Text statusText = Field<Text>(statusPanel, "authStatusText");
            Assert.Contains("Facebook", statusText.text);
            Assert.Contains("ID:" + id, statusText.text);
            statusPanel.CopyText();
            Assert.Equal(statusText.text, UniClipboard.GetText());

            VersionText version = null;
            Engine.Build(() => version = Inspector.Text(null, "VersionText", "v{version} id {id}").gameObject.AddComponent<VersionText>()
                .Set("versionKey", "{version}").Set("idKey", "{id}").Set("notAuthorizedText", "none"));
            version.CopyText();
            Assert.Equal("v" + Application.version + " id " + id, UniClipboard.GetText());
        }

        [Fact]
        public void AdFishShowsWithTheServerUpPaysAGoldfishAndStaysHiddenWithItDown()
        {
            Boot();
            new GameObject("AdsSystem").AddComponent<AdsSystem>();
            // CoinsManager keeps no object across scenes: the map holds its own.
            new GameObject("CoinsManager").AddComponent<CoinsManager>();
            Type adsManagerType = typeof(AdFish).Assembly.GetType("RenriLia.Services.AdsManager");

            (AdFish fish, Button ok) BuildAdFish()
            {
                AdFish fish = null;
                Button ok = null;
                Engine.Build(() =>
                {
                    // The map's city, without the map's art to load.
                    new GameObject("CitySelecter").AddComponent<CitySelecter>().enabled = false;
                    GameObject map = new GameObject("Map");
                    fish = Inspector.Panel(map, "AdFish").AddComponent<AdFish>();
                    fish.positionsToPlace = new[] { Inspector.Add<AdPositionPoint>(map, "FishPoint") };
                    GameObject offer = Inspector.Panel(map, "AdOfferPanel");
                    ok = Inspector.Button(offer, "Ok");
                    ok.gameObject.AddComponent<HideableButton>();
                    Component manager = map.AddComponent(adsManagerType).Set("adDependentElement", fish).Set("minutesToShowAd", 0)
                        .Set("isMainMapAd", true).Set("loadingObject", Inspector.Panel(offer, "Loading")).Set("buttonOk", ok);
                    Inspector.Button(fish.gameObject, "FishButton", () => { fish.LogClickEvent(); offer.SetActive(true); });
                    ok.onClick.AddListener(() => adsManagerType.GetMethod("ShowRewardedAd").Invoke(manager, null));
                });
                Player.Frames(2);
                return (fish, ok);
            }

            var (shown, okButton) = BuildAdFish();
            Assert.True(shown.gameObject.activeSelf);
            Assert.Equal(shown.positionsToPlace[0].transform.position, shown.transform.position);
            int fishCount = CoinsManager.CoinsCount;
            Assert.True(Player.Tap("FishButton"));
            Assert.True(Engine.RunUntil(() => okButton.interactable, 50));
            Assert.True(Player.Tap("Ok"));
            Assert.Equal(fishCount + 1, CoinsManager.CoinsCount);
            Assert.False(shown.gameObject.activeSelf);

            Server.Stop();
            var (hidden, _) = BuildAdFish();
            Player.Frames(5);
            Assert.False(hidden.gameObject.activeSelf);
        }

        [Fact]
        public void BonusCityButtonShowsWhileTheEventRunsAndTheCityProgressResetsAtExpiry()
        {
            // An event of one day that started a day ago, less half a minute.
            string format = "yyyy/MM/dd HH:mm:ss zzz";
            File.WriteAllText(Path.Combine(Application.persistentDataPath, "remote-config.json"),
                "{ \"bonusCity_start_dateTime\": \"" + DateTime.Now.AddDays(-1).AddSeconds(30).ToString(format, CultureInfo.InvariantCulture)
                + "\", \"bonusCity_duration\": 1, \"bonusCity_periodicity\": 7, \"bonusCity_content\": \"100gf\", \"bonusCity_storyLineString\": \"1+2\" }");
            var progress = new ProgressFile(new[] { 0 }, 1, 1001, 1002);
            progress.AddHistory(new LevelHistory { index = 1001, score = 500, stars = 2 });
            progress.SaveToJSON();
            Boot();

            PromoCityButton button = null;
            Engine.Build(() =>
            {
                new GameObject("CitySelecter").AddComponent<CitySelecter>().enabled = false;
                GameObject map = new GameObject("Map");
                GameObject buttonObject = Inspector.Panel(map, "PromoCityButton");
                button = buttonObject.AddComponent<PromoCityButton>().Set("promoCityPanel", Inspector.Panel(map, "PromoCityPanel"))
                    .Set("expireTimeText", Inspector.Text(buttonObject, "ExpireTime"));
                map.AddComponent<PromoCityHandler>().Set("promoCityButton", button).Set("promoButtons", Inspector.Child(map, "PromoButtons"))
                    .Set("cityButtons", Inspector.Child(map, "CityButtons")).Set("backButton", Inspector.Panel(map, "BackButton"))
                    .Set("victoryPanel", Inspector.Panel(map, "PromoCityVictoryPanel").AddComponent<PromoCityPanel>());
            });

            Assert.True(Engine.RunUntil(() => button.gameObject.activeSelf, 5));
            Assert.StartsWith("00:00:", Field<Text>(button, "expireTimeText").text);
            Assert.Contains(1002, Configurations.GetProgressFile().openLevelIndexes);
            Assert.True(Engine.RunUntil(() => !button.gameObject.activeSelf, 2000));
            ProgressFile after = Configurations.GetProgressFile();
            Assert.DoesNotContain(1002, after.openLevelIndexes);
            Assert.DoesNotContain(after.levelsHistory, h => h.index == 1001);
        }
    }
}
