/*
 * Boots the game as the program does and follows its scene loads. A first run passes through the
 * Ship intro before the map, while a run that has started before goes straight there. The loading
 * screen shows a localized hint before switching scenes, and the tutor cat dialog pays its reward
 * and pages forward. BootToMap and ActiveScene are shared with the other test classes, which boot
 * through them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RenriLia.Data.Localization;
using RenriLia.Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace RenriLia.Tests
{
    /// <summary>The start and the scene flow: Authorization, MainLoading, the Ship intro, the loading screens.</summary>
    [Collection("Engine")]
    public class FlowTests : IDisposable
    {
        public FlowTests()
        {
            TestWorld.FreshDevice();
            Player.Setup();
        }

        /// <summary>Nothing the scenes ran threw.</summary>
        public void Dispose()
        {
            Assert.Empty(Engine.Errors);
        }

        internal static string ActiveScene
        {
            // This is the name of the scene SceneManager reports as active, compared against scene
            // names in the tests.
            get { return SceneManager.GetActiveScene().name; }
        }

        /// <summary>Boots as the program does; a device that has run before goes straight to the map.</summary>
        internal static void BootToMap()
        {
            // Setting notFirstStart to 1 skips the Ship intro; the assertion fails the caller if
            // the boot ends anywhere but the map.
            PlayerPrefs.SetInt("notFirstStart", 1);
            Player.Boot();
            Assert.Equal(MapScene.Name, ActiveScene);
        }

        [Fact]
        public void FirstRunGoesThroughTheShipToTheMapAndALaterRunStraightToIt()
        {
            var loaded = new List<string>();
            // Every sceneLoaded event appends its name, so the list keeps the exact order and any
            // repeats, such as MainLoading appearing twice.
            Action<Scene, LoadSceneMode> record = (scene, mode) => loaded.Add(scene.name);
            SceneManager.sceneLoaded += record;
            try
            {
                Player.Boot();
                Assert.Equal("Ship", ActiveScene);
                Assert.True(Player.Tap("TutorOk"));
                Assert.True(Engine.RunUntil(() => ActiveScene == MapScene.Name, 600));
                Assert.Equal(new[] { "Authorization", "MainLoading", "Ship", "MainLoading", MapScene.Name }, loaded);

                loaded.Clear();
                // There is no FreshDevice before this boot, so it keeps what the first run stored,
                // and it skips the Ship without notFirstStart being set here.
                Engine.Reset();
                Player.Boot();
                Assert.Equal(new[] { "Authorization", "MainLoading", MapScene.Name }, loaded);
            }
            finally
            {
                // The handler is removed in finally so it does not outlive the test.
                SceneManager.sceneLoaded -= record;
            }
        }

        [Fact]
        public void LoadingScreenShowsAHintAndThenActivatesItsScene()
        {
            BootToMap();
            SceneManager.LoadNow("MapLoading", LoadSceneMode.Single);
            // Two frames are enough for the hint to be filled in; it must be neither empty nor the
            // not-found marker.
            Player.Frames(2);
            LocalizedText hint = GameObject.Find("Hint").GetComponent<LocalizedText>();
            Assert.False(string.IsNullOrEmpty(hint.text.text));
            Assert.NotEqual("%NOTFOUND%", hint.text.text);

            Player.Frames(20);
            // After 20 more frames the loading scene still holds, and then the map must take over
            // within 200 frames.
            Assert.Equal("MapLoading", ActiveScene);
            Assert.True(Engine.RunUntil(() => ActiveScene == MapScene.Name, 200));
        }
    
        [Fact]
        public void TheTutorCatsDialogShowsOnTheShipAndGivesItsReward()
        {
            int coins = RenriLia.Services.CoinsManager.CoinsCount;
            Player.Boot();
            Assert.Equal("Ship", ActiveScene);
            Assert.Equal("Welcome aboard!", GameObject.Find("TutorTitle").GetComponent<UnityEngine.UI.Text>().text);
            var panel = GameObject.Find("TutorCatPanel").GetComponent<RenriLia.Interface.TutorCatPanel>();
            Assert.True(Player.Tap("TutorOk"));
            // OK on the first tutor dialog pays exactly 10 coins.
            Assert.Equal(coins + 10, RenriLia.Services.CoinsManager.CoinsCount);
            Assert.True(RenriLia.Data.Configurations.GetTutorCatHistory().TutorialHasSeen("36"));

            // A dialog of three pages left on its second, then one of two: Next leads to its last page and OK.
            foreach (int pages in new[] { 3, 2 })
            {
                // Each round re-initializes the same panel with a dialog of that many pages, built
                // from one repeated text id, and a zero reward of type None.
                panel.Initialize(new RenriLia.Data.Serializable.TutorCatElement { titleLocalizationId = "TutorCatShipTitle",
                    textLocalizationIds = new string[pages].Select(_ => "TutorCatShipText").ToArray(), reward = new RenriLia.Miscellaneous.DailyReward.DailyReward(0, RenriLia.Game.RewardType.None) });
                // Round one leaves the three-page dialog on its second page; round two, a two-page
                // dialog, takes one Next to its last page, where OK must be found.
                Assert.True(Player.Tap("TutorNext"));
            }
            Assert.NotNull(GameObject.Find("TutorOk"));
        }
    }
}
