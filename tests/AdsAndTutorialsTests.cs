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
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH",
                Path.Combine(Path.GetTempPath(), "renrilia-ads-tutorials-" + Guid.NewGuid().ToString("N")));
            Directory.CreateDirectory(Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH"));
            Engine.Reset();
            AdsSystem.instance = null;
            TutorCatSystem.instance = null;
            SoundSystem.instance = null;
            RewardVisualizationSystem.instance = null;

            DebugControlled.settings = ScriptableObject.CreateInstance<DebugSettings>();
            new GameObject("SoundSystem").AddComponent<SoundSystem>().SoundOn = false;
        }

        static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .SetValue(target, value);
        }

        static GameObject Child(GameObject parent, string name)
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent.transform, false);
            return child;
        }

        [Fact]
        public void RewardedVideoPaysItsRewardThroughAdsSystem()
        {
            new GameObject("AdsSystem").AddComponent<AdsSystem>();
            new GameObject("CoinsManager").AddComponent<CoinsManager>();

            var visualization = new GameObject("RewardVisualizationSystem");
            var flyingReward = new GameObject("FlyingReward");
            flyingReward.AddComponent<FlyUI>();
            Child(flyingReward, "Icon").AddComponent<Image>();
            Child(flyingReward, "Count").AddComponent<Text>();
            Engine.Prefab(flyingReward);
            var system = visualization.AddComponent<RewardVisualizationSystem>();
            Set(system, "flyingRewardPrefab", flyingReward.GetComponent<FlyUI>());
            Set(system, "visualizationPanel", Child(visualization, "Panel"));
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
            var panelObject = Child(tutorCat, "TutorCatPanel");
            panelObject.SetActive(false);
            var panel = panelObject.AddComponent<TutorCatPanel>();
            var text = Child(panelObject, "Text");
            text.AddComponent<Text>();
            Set(panel, "tutorText", text.AddComponent<LocalizedText>());
            Set(panel, "titleTextes", new LocalizedText[0]);
            Set(panel, "okButton", Child(panelObject, "OkButton").AddComponent<Button>());
            Set(panel, "nextButton", Child(panelObject, "NextButton").AddComponent<Button>());
            Set(panel, "placeToAdditionPrefab", Child(panelObject, "Addition").transform);
            Set(panel, "catImage", Child(panelObject, "Cat").AddComponent<Image>());

            var system = tutorCat.AddComponent<TutorCatSystem>();
            Set(system, "settings", settings);
            Set(system, "tutorCatPanel", panel);
            Set(system, "tutorCatsByCity", new Sprite[Enum.GetValues(typeof(City)).Length]);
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
