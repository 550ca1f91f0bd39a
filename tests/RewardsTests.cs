using System;
using System.IO;
using System.Linq;
using System.Reflection;
using RenriLia.Data;
using RenriLia.Data.Serializable;
using RenriLia.Debug;
using RenriLia.Game;
using RenriLia.Game.Bonuses;
using RenriLia.Graphics;
using RenriLia.Graphics.RewardVisualization;
using RenriLia.Host;
using RenriLia.Interface;
using RenriLia.Miscellaneous.DailyReward;
using RenriLia.Miscellaneous.DailyTasks;
using RenriLia.Miscellaneous.Fridges;
using RenriLia.Services;
using RenriLia.Sounds;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace RenriLia.Tests
{
    /// <summary>The daily reward, daily tasks with their big prize, and fridges.</summary>
    [Collection("Engine")]
    public class RewardsTests
    {
        public RewardsTests()
        {
            TestWorld.FreshDevice();
            DailyRewardSystem.instance = null;
            DailyTasksManager.instance = null;
            FridgeSystem.instance = null;
            RewardVisualizationSystem.instance = null;
            SoundSystem.instance = null;
            DebugControlled.settings = ScriptableObject.CreateInstance<DebugSettings>();
            DebugControlled.settings.enableLogEvents = false;
            PlayerPrefs.SetInt("SoundOn", 0);
        }

        [Fact]
        public void DailyRewardIsTakenOnceADayAndTheNextDaysRewardFollows()
        {
            var settings = ScriptableObject.CreateInstance<DailyRewardSettings>();
            settings.dailyRewards = new[]
            {
                new DailyReward(10, RewardType.Goldfish),
                new DailyReward(20, RewardType.Goldfish),
                new DailyReward(30, RewardType.Goldfish)
            };
            DailyRewardManager manager = null;
            Engine.Build(() =>
            {
                CreateSoundAndVisualization();
                new GameObject("DailyRewardSystem").AddComponent<DailyRewardSystem>().settings = settings;
                manager = new GameObject("DailyRewardManager").AddComponent<DailyRewardManager>();
            });
            DailyRewardSystem system = DailyRewardSystem.instance;
            int coins = CoinsManager.CoinsCount;

            Assert.Equal(-1, system.GetLastRewardID());
            Assert.True(system.ThisRewardCanBeTaken(0));
            Assert.False(system.ThisRewardCanBeTaken(1));
            Assert.False(system.LastRewardWasGiven());

            manager.GetReward();
            Assert.Equal(coins + 10, CoinsManager.CoinsCount);
            Assert.Equal(0, system.GetLastRewardID());
            Assert.True(system.LastRewardWasGiven());
            Assert.False(system.RewardIsReady);

            // The same day gives nothing more.
            Assert.False(system.ThisRewardCanBeTaken(1));
            manager.GetReward();
            Assert.Equal(coins + 10, CoinsManager.CoinsCount);
            Assert.Equal(0, system.GetLastRewardID());

            // The next day: the saved date moves back a day.
            DailyRewardHistory history = Configurations.GetDailyRewardHistory();
            history.Set(history.lastId, DateTime.Now.AddDays(-1), history.isRewarded);
            Assert.False(system.ThisRewardCanBeTaken(0));
            Assert.True(system.ThisRewardCanBeTaken(1));
            Assert.False(system.ThisRewardCanBeTaken(2));
            Assert.False(system.LastRewardWasGiven());

            manager.GetReward();
            Assert.Equal(coins + 30, CoinsManager.CoinsCount);
            Assert.Equal(1, system.GetLastRewardID());
            Assert.False(system.ThisRewardCanBeTaken(2));

            Engine.Frames(100);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void DailyTaskCompletesAtItsAimAndPaysItsRewardOnce()
        {
            var settings = TaskSettings(catTapAim: 5, starAim: 3, starFish: 7);
            DailyTasksManager manager = null;
            Engine.Build(() =>
            {
                CreateSoundAndVisualization();
                new GameObject("SerializeManager").AddComponent<SerializeManager>();
                manager = new GameObject("DailyTasksManager").AddComponent<DailyTasksManager>();
                TestWorld.SetField(manager, "settings", settings);
            });
            StarCollectDailyTask task = manager.currentTasks.OfType<StarCollectDailyTask>().Single();
            int completions = 0;
            task.OnCompleted += () => completions++;

            manager.RegisterStars(1, 2);
            Assert.Equal(DailyTaskState.Active, task.State);
            manager.RegisterStars(2, 1);
            Assert.Equal(DailyTaskState.Completed, task.State);
            manager.RegisterStars(3, 3);
            Assert.Equal(1, completions);

            GameObject row = null;
            Engine.Build(() => row = TaskRow());
            int coins = CoinsManager.CoinsCount;
            row.GetComponent<DailyTaskElementPrefab>().Initialize(task);

            Assert.True(Player.Tap("TakeButton"));
            Assert.Equal(coins + 7, CoinsManager.CoinsCount);
            Assert.Equal(DailyTaskState.Rewarded, task.State);
            // The take button went with the completed view, and the flag is saved.
            Assert.False(Player.Tap("TakeButton"));
            Assert.Equal(coins + 7, CoinsManager.CoinsCount);
            Assert.True(StarCollectProgress.ReadProgressFromJSON().isRewarded);

            Engine.Frames(100);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void BigPrizeComesWhenAllTasksAreRewarded()
        {
            // No cats to tap: that task is complete from the start.
            var settings = TaskSettings(catTapAim: 0, starAim: 1, starFish: 2);
            settings.bigPrizes = new[] { new DailyReward(100, RewardType.Goldfish) };
            DailyTasksPanel panel = null;
            GameObject bigPrizePanel = null;
            Engine.Build(() =>
            {
                CreateSoundAndVisualization();
                new GameObject("SerializeManager").AddComponent<SerializeManager>();
                TestWorld.SetField(new GameObject("DailyTasksManager").AddComponent<DailyTasksManager>(), "settings", settings);

                GameObject panelObject = new GameObject("DailyTasksPanel");
                panelObject.SetActive(false);
                panel = panelObject.AddComponent<DailyTasksPanel>();
                GameObject row = Engine.Prefab(TaskRow());
                TestWorld.SetField(panel, "taskPrefabs", new[] { row, row, row });
                TestWorld.SetField(panel, "placeToTask", TestWorld.Child(panelObject, "Tasks").AddComponent<RectTransform>());
                bigPrizePanel = new GameObject("BigPrizePanel");
                bigPrizePanel.SetActive(false);
                TestWorld.SetField(panel, "bigPrizePanel", bigPrizePanel);
                TestWorld.SetField(panel, "prizeElement", ImageCount(bigPrizePanel.transform));
                Button bigPrizeButton = new GameObject("BigPrizeButton").AddComponent<Button>();
                bigPrizeButton.transform.SetParent(bigPrizePanel.transform, false);
                TestWorld.SetField(panel, "bigPrizeButton", bigPrizeButton);
                NotificationPointsManager points = new GameObject("NotificationPoints").AddComponent<NotificationPointsManager>();
                TestWorld.SetField(points, "notificationPoints", new GameObject[0]);
                TestWorld.SetField(panel, "notificationPointsManager", points);
            });
            DailyTasksManager manager = DailyTasksManager.instance;
            manager.RegisterStars(1, 1);
            manager.RegisterFirstAttempt();
            Assert.All(manager.currentTasks, t => Assert.Equal(DailyTaskState.Completed, t.State));

            panel.gameObject.SetActive(true);
            Engine.Frames(1);
            int coins = CoinsManager.CoinsCount;
            Assert.True(Player.Tap("TakeButton"));
            Assert.True(Player.Tap("TakeButton"));
            Assert.False(bigPrizePanel.activeSelf);
            Assert.False(manager.BigPrizeReadyToGive);

            Assert.True(Player.Tap("TakeButton"));
            Assert.True(manager.BigPrizeReadyToGive);
            Assert.True(bigPrizePanel.activeSelf);
            Assert.Equal("X100", bigPrizePanel.GetComponentInChildren<Text>().text);
            int afterTasks = CoinsManager.CoinsCount;
            Assert.True(afterTasks > coins);

            Assert.True(Player.Tap("BigPrizeButton"));
            Assert.Equal(afterTasks + 100, CoinsManager.CoinsCount);
            Assert.False(manager.BigPrizeReadyToGive);
            Assert.False(bigPrizePanel.activeSelf);

            Engine.Frames(100);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void FridgeGivesItsRewards()
        {
            var settings = ScriptableObject.CreateInstance<FridgeSettings>();
            settings.fishCountMin = settings.fishCountMax = 30;
            settings.fishCountProbabilityFunction = AnimationCurve.Linear(0, 0, 1, 1);
            settings.bonusCountMin = settings.bonusCountMax = 2;
            settings.bonusCountProbabilityFunction = AnimationCurve.Linear(0, 0, 1, 1);
            settings.pawBonusCountMultiplier = 1f;
            settings.bombBonusCountMultiplier = 0.5f;
            settings.renriLiaBonusCountMultiplier = 0f;
            FridgeRewardPanel panel = null;
            GameObject takeButton = null;
            Transform placeForRewards = null;
            GameObject visualizationPanel = null;
            Engine.Build(() =>
            {
                visualizationPanel = CreateSoundAndVisualization();
                FridgeSystem fridges = new GameObject("FridgeSystem").AddComponent<FridgeSystem>();
                TestWorld.SetField(fridges, "settings", settings);

                GameObject panelObject = new GameObject("FridgeRewardPanel");
                panelObject.transform.SetParent(fridges.transform, false);
                panelObject.SetActive(false);
                panel = panelObject.AddComponent<FridgeRewardPanel>();
                GameObject image = new GameObject("FridgeRewardImage");
                FridgeRewardImage rewardImage = image.AddComponent<FridgeRewardImage>();
                TestWorld.SetField(rewardImage, "image", image.AddComponent<Image>());
                GameObject count = new GameObject("Count");
                count.transform.SetParent(image.transform, false);
                TestWorld.SetField(rewardImage, "textCount", count.AddComponent<Text>());
                TestWorld.SetField(panel, "rewardImagePrefab", Engine.Prefab(image));
                placeForRewards = new GameObject("Rewards").transform;
                placeForRewards.SetParent(panelObject.transform, false);
                TestWorld.SetField(panel, "placeForRewards", placeForRewards);
                GameObject fridge = new GameObject("Fridge");
                fridge.transform.SetParent(panelObject.transform, false);
                fridge.SetActive(false);
                TestWorld.SetField(panel, "fridge", fridge);
                takeButton = new GameObject("TakeButton");
                takeButton.transform.SetParent(panelObject.transform, false);
                takeButton.AddComponent<Button>().onClick.AddListener(() => panel.OnTakeButton());
                TestWorld.SetField(panel, "takeButton", takeButton);
                TestWorld.SetField(fridges, "fridgeRewardPanel", panel);
            });
            int coins = CoinsManager.CoinsCount;
            int paws = BonusManager.GetBonusCount(BonusType.Paw);
            int bombs = BonusManager.GetBonusCount(BonusType.Bomb);
            int angels = BonusManager.GetBonusCount(BonusType.RenriLia);
            bool taken = false;
            DailyRewardGiver.onNextFridgeTakeAction = () => taken = true;

            // What the fridge buy button does.
            DailyRewardGiver.GiveReward(new DailyReward(1, RewardType.Fridge), true, false);
            Assert.True(panel.gameObject.activeSelf);
            Assert.False(takeButton.activeSelf);
            Assert.True(Engine.RunUntil(() => takeButton.activeSelf, 200));
            Assert.Equal(6, placeForRewards.childCount);
            Assert.Equal(new[] { "30", "2", "1" }, Enumerable.Range(0, 3)
                .Select(i => placeForRewards.GetChild(i).GetComponentInChildren<Text>().text));

            Assert.True(Player.Tap("TakeButton"));
            Assert.True(taken);
            Assert.Equal(coins + 30, CoinsManager.CoinsCount);
            Assert.Equal(paws + 2, BonusManager.GetBonusCount(BonusType.Paw));
            Assert.Equal(bombs + 1, BonusManager.GetBonusCount(BonusType.Bomb));
            Assert.Equal(angels, BonusManager.GetBonusCount(BonusType.RenriLia));

            // The three rewards fly, and the panel that shows them goes when they have landed.
            Assert.True(visualizationPanel.activeSelf);
            Assert.Equal(3, visualizationPanel.GetComponentsInChildren<FlyUI>().Length);
            Assert.True(Engine.RunUntil(() => !visualizationPanel.activeSelf, 200));
            Assert.Empty(Engine.Errors);
        }

        /// <summary>Sound (switched off in PlayerPrefs), and the flying rewards with a panel that holds them; returns the panel.</summary>
        private static GameObject CreateSoundAndVisualization()
        {
            new GameObject("SoundSystem").AddComponent<SoundSystem>();

            RewardVisualizationSystem visualization = new GameObject("RewardVisualizationSystem").AddComponent<RewardVisualizationSystem>();
            GameObject flying = new GameObject("FlyingReward");
            TestWorld.SetField(flying.AddComponent<FlyUI>(), "animationTime", 0.5f);
            flying.AddComponent<Image>();
            new GameObject("Count").AddComponent<Text>().transform.SetParent(flying.transform, false);
            TestWorld.SetField(visualization, "flyingRewardPrefab", Engine.Prefab(flying).GetComponent<FlyUI>());
            GameObject panel = new GameObject("RewardVisualizationPanel");
            panel.transform.SetParent(visualization.transform, false);
            panel.SetActive(false);
            TestWorld.SetField(visualization, "visualizationPanel", panel);
            return panel;
        }

        private static DailyTaskSettings TaskSettings(int catTapAim, int starAim, int starFish)
        {
            var settings = ScriptableObject.CreateInstance<DailyTaskSettings>();
            settings.catTapAimCount = catTapAim;
            settings.starCollectAimCount = starAim;
            settings.starCollectFishAward = starFish;
            return settings;
        }

        /// <summary>A task row: the take button sits in the completed view.</summary>
        private static GameObject TaskRow()
        {
            GameObject row = new GameObject("TaskRow");
            DailyTaskElementPrefab element = row.AddComponent<DailyTaskElementPrefab>();
            element.activeView = TestWorld.Child(row, "Active");
            element.completedView = TestWorld.Child(row, "Completed");
            element.rewardedView = TestWorld.Child(row, "Rewarded");
            element.takeButton = TestWorld.Child(element.completedView, "TakeButton").AddComponent<Button>();
            return row;
        }

        private static ImageCountElement ImageCount(Transform parent)
        {
            GameObject go = TestWorld.Child(parent.gameObject, "Prize");
            ImageCountElement element = go.AddComponent<ImageCountElement>();
            TestWorld.SetField(element, "image", go.AddComponent<Image>());
            TestWorld.SetField(element, "countText", TestWorld.Child(go, "Count").AddComponent<Text>());
            return element;
        }

    }
}
