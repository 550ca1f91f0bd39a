using System;
using System.IO;
using System.Reflection;
using RenriLia.Data.Localization;
using RenriLia.Data.Serializable;
using RenriLia.Debug;
using RenriLia.Game;
using RenriLia.Graphics;
using RenriLia.Graphics.RewardVisualization;
using RenriLia.Host;
using RenriLia.Interface;
using RenriLia.Miscellaneous;
using RenriLia.Miscellaneous.DailyReward;
using RenriLia.Services;
using RenriLia.Sounds;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace RenriLia.Tests
{
    /// <summary>Rewarded videos through AdsSystem and the tutor-cat dialogs.</summary>
    [Collection("Engine")]
    public class AdsAndTutorialsTests
    {
        public AdsAndTutorialsTests()
        {
            TestWorld.FreshDevice();
            AdsSystem.instance = null;
            TutorCatSystem.instance = null;
            SoundSystem.instance = null;
            RewardVisualizationSystem.instance = null;

            DebugControlled.settings = ScriptableObject.CreateInstance<DebugSettings>();
            new GameObject("SoundSystem").AddComponent<SoundSystem>().SoundOn = false;
        }

        [Fact]
        public void RewardedVideoPaysItsRewardThroughAdsSystem()
        {
            new GameObject("AdsSystem").AddComponent<AdsSystem>();
            new GameObject("CoinsManager").AddComponent<CoinsManager>();

            var visualization = new GameObject("RewardVisualizationSystem");
            var flyingReward = new GameObject("FlyingReward");
            flyingReward.AddComponent<FlyUI>();
            TestWorld.Child(flyingReward, "Icon").AddComponent<Image>();
            TestWorld.Child(flyingReward, "Count").AddComponent<Text>();
            Engine.Prefab(flyingReward);
            var system = visualization.AddComponent<RewardVisualizationSystem>();
            TestWorld.SetField(system, "flyingRewardPrefab", flyingReward.GetComponent<FlyUI>());
            TestWorld.SetField(system, "visualizationPanel", TestWorld.Child(visualization, "Panel"));
            Player.Frames(1);

            int opened = 0, closed = 0;
            Action onOpened = () => opened++;
            Action onClosed = () => closed++;
            AdsSystem.OnVideoOpened += onOpened;
            AdsSystem.OnVideoClosed += onClosed;
            try
            {
                int fish = CoinsManager.CoinsCount;

                AdsSystem.instance.ShowRewardBasedAd();
                Assert.Equal(fish, CoinsManager.CoinsCount);
                Assert.Equal(0, opened);

                AdsSystem.instance.LoadRewardBasedAd();
                Assert.True(AdsSystem.instance.RewardedBasedVideoIsLoaded());
                AdsSystem.instance.ShowRewardBasedAd();
                Assert.Equal(fish + 1, CoinsManager.CoinsCount);
                Assert.Equal(1, opened);
                Assert.Equal(1, closed);
                Assert.False(AdsSystem.instance.RewardedBasedVideoIsLoaded());

                AdsSystem.instance.ShowRewardBasedAd();
                Assert.Equal(fish + 1, CoinsManager.CoinsCount);
            }
            finally
            {
                AdsSystem.OnVideoOpened -= onOpened;
                AdsSystem.OnVideoClosed -= onClosed;
            }
        }

        [Fact]
        public void TutorCatDialogIsShownOncePerIndexAndGivesItsReward()
        {
            var settings = ScriptableObject.CreateInstance<TutorCatSettings>();
            settings.elements = new[]
            {
                new TutorCatElement
                {
                    levelIndex = 36,
                    titleLocalizationId = "TutorTitle",
                    textLocalizationIds = new[] { "TutorText" },
                    cityForImage = City.Village,
                    reward = new DailyReward(3, RewardType.Goldfish)
                }
            };

            var tutorCat = new GameObject("TutorCatSystem");
            var panelObject = TestWorld.Child(tutorCat, "TutorCatPanel");
            panelObject.SetActive(false);
            var panel = panelObject.AddComponent<TutorCatPanel>();
            var text = TestWorld.Child(panelObject, "Text");
            text.AddComponent<Text>();
            TestWorld.SetField(panel, "tutorText", text.AddComponent<LocalizedText>());
            TestWorld.SetField(panel, "titleTextes", new LocalizedText[0]);
            TestWorld.SetField(panel, "okButton", TestWorld.Child(panelObject, "OkButton").AddComponent<Button>());
            TestWorld.SetField(panel, "nextButton", TestWorld.Child(panelObject, "NextButton").AddComponent<Button>());
            TestWorld.SetField(panel, "placeToAdditionPrefab", TestWorld.Child(panelObject, "Addition").transform);
            TestWorld.SetField(panel, "catImage", TestWorld.Child(panelObject, "Cat").AddComponent<Image>());

            var system = tutorCat.AddComponent<TutorCatSystem>();
            TestWorld.SetField(system, "settings", settings);
            TestWorld.SetField(system, "tutorCatPanel", panel);
            TestWorld.SetField(system, "tutorCatsByCity", new Sprite[Enum.GetValues(typeof(City)).Length]);
            Player.Frames(1);

            int fish = CoinsManager.CoinsCount;
            int done = 0;
            TutorCatSystem.instance.ShowTutorialByIndex(36, () => done++);
            Player.Frames(1);
            Assert.True(panelObject.activeSelf);
            Assert.Equal(0, done);

            Assert.True(Player.Tap("OkButton"));
            Assert.False(panelObject.activeSelf);
            Assert.Equal(1, done);
            Assert.Equal(fish + 3, CoinsManager.CoinsCount);
            Assert.True(RenriLia.Data.Configurations.GetTutorCatHistory().TutorialHasSeen("36"));

            TutorCatSystem.instance.ShowTutorialByIndex(36, () => done++);
            Player.Frames(1);
            Assert.False(panelObject.activeSelf);
            Assert.Equal(2, done);
            Assert.Equal(fish + 3, CoinsManager.CoinsCount);
            Assert.False(Player.Tap("OkButton"));
        }
    }
}
