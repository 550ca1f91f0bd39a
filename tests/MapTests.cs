/*
 * Drives the map scene and its menus end to end. Each test boots to the map through
 * FlowTests.BootToMap, often after seeding saved progress or PlayerPrefs. It then taps named
 * objects through Player and checks scenes, saved files, counters and labels. PlayFromMap and
 * MakeAMove are internal so other tests can use them to enter a level from the map and spend a
 * move. Dispose runs after every test and fails it if the engine logged any error, even when its
 * asserts passed. The tests share static coin, life and bonus managers and run in the "Engine"
 * collection.
 */
using System;
using System.Globalization;
using System.Linq;
using RenriLia.Data;
using RenriLia.Data.Serializable;
using RenriLia.Debug;
using RenriLia.Game;
using RenriLia.Game.LevelGeneration;
using RenriLia.Game.Levels;
using RenriLia.Game.Marks;
using RenriLia.Game.Bonuses;
using RenriLia.Interface;
using RenriLia.Miscellaneous.DailyTasks;
using RenriLia.ScoreSystem;
using RenriLia.Services;
using RenriLia.Sounds;
using RenriLia.Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace RenriLia.Tests
{
    /// <summary>The map and its menus, through the MainMap builder and taps.</summary>
    [Collection("Engine")]
    public class MapTests : IDisposable
    {
        /// <summary>
        /// No seed is set here, so each test that needs a fixed level board seeds the random
        /// generator itself.
        /// </summary>
        public MapTests()
        {
            TestWorld.FreshDevice();
            Player.Setup();
        }

        /// <summary>Nothing the scenes ran threw.</summary>
        public void Dispose()
        {
            // xUnit calls this after each test, so a scene error logged anywhere during the test
            // fails it here.
            Assert.Empty(Engine.Errors);
        }

        static GameObject Find(string name)
        {
            return GameObject.Find(name);
        }

        static MapLevel MapLevel(int index)
        {
            // Tests expect null for a level that is not on the city map currently loaded.
            return LevelObjects.GetMapLevel(index);
        }

        /// <summary>The cheat button's hidden count opens the debug controls.</summary>
        static void OpenDebugControls()
        {
            // Six taps on the cheat button must open the debug panel. The cheat-button test shows
            // that a single tap does not.
            for (int i = 0; i < 6; i++)
                Assert.True(Player.Tap("CheatButton"));
            Assert.True(Find("DebugUI").activeSelf);
        }

        /// <summary>Taps a level on the map and plays it from the pre-level panel; returns once the board takes input.</summary>
        internal static Level PlayFromMap(int index)
        {
            // Waits up to 300 frames for the level scene with Level.level set, then settles the
            // board.
            Assert.True(Player.Tap("Level_" + index));
            Assert.True(Player.Tap("Play"));
            Assert.True(Engine.RunUntil(() => FlowTests.ActiveScene == LevelScene.Name && Level.level != null, 300));
            TestWorld.SettleLevel();
            // The result is ignored, so the helper works whether or not a tutorial panel is up.
            Player.Tap("TutorialOk");
            return Level.level;
        }

        /// <summary>A swipe that makes a line, found as the hint prompter finds one; returns once the board takes input again.</summary>
        internal static void MakeAMove(Level level)
        {
            SwipeALine(level);
            TestWorld.SettleLevel();
        }

        static void SwipeALine(Level level)
        {
            Direction direction = Direction.None;
            // Takes the same third mark of the found move that LevelTests uses.
            SimpleMark mark = level.GetPreCombination(ref direction, false)[2];
            TestWorld.Swipe(mark, direction);
        }

        [Fact]
        public void LevelOneFromTheMapIsPlayedAndTheMapShowsLevelTwoOpenWithTheStarsWon()
        {
            // Seed 7 gives level 1 the same board on every run.
            UnityEngine.Random.InitState(7);
            FlowTests.BootToMap();
            // On fresh progress only level 1 is open.
            Assert.True(MapLevel(1).GetComponent<Button>().interactable);
            Assert.False(MapLevel(2).GetComponent<Button>().interactable);
            Assert.True(Player.Tap("Level_1"));
            Assert.True(Find("PreLevelPanel").activeSelf);
            Assert.Equal("Level 1", Find("TextLevel").GetComponent<Text>().text);
            Assert.True(Player.Tap("Play"));
            Assert.True(Engine.RunUntil(() => FlowTests.ActiveScene == LevelScene.Name && Level.level != null, 300));
            TestWorld.SettleLevel();
            Assert.True(Player.Tap("TutorialOk"));
            Level level = Level.level;
            // Up to 30 moves, level 1's step count. Each wait also needs every mark to stop moving
            // before the next swipe.
            for (int moves = 0; moves < 30 && !Level.isFinished; moves++)
            {
                SwipeALine(level);
                Assert.True(Engine.RunUntil(() => Level.isFinished || (level.swipeControl.isPlayable && !level.checkIsRunning && !level.markCollection.hasMovingMarks()), 3000));
            }
            Assert.True(Engine.RunUntil(() => Find("VictoryPanel") != null, 1000));
            int stars = SerializeManager.GetStarsCountFromHistory(1);
            Assert.True(stars > 0);

            Assert.True(Player.Tap("Map"));
            Assert.True(Engine.RunUntil(() => FlowTests.ActiveScene == MapScene.Name, 300));
            Player.Frames(2);
            Assert.True(MapLevel(2).GetComponent<Button>().interactable);
            Assert.False(MapLevel(3).GetComponent<Button>().interactable);
            // The number of enabled Star1 to Star3 images on level 1's button must equal the stars
            // saved.
            Assert.Equal(stars, Enumerable.Range(1, 3).Count(i => MapLevel(1).transform.Find("Star" + i).GetComponent<Image>().enabled));
        }

        [Fact]
        public void ThePreLevelPanelPastTheHelperCatsOpeningShowsNoCatWhileNoneIsOwned()
        {
            // Saved progress, taking levels 1 through 10, is written before boot so the map reads
            // it and Level_9 can be tapped.
            new ProgressFile(new[] { 0 }, Enumerable.Range(1, 10).ToArray()).SaveToJSON();
            FlowTests.BootToMap();

            Assert.True(Player.Tap("Level_9"));

            Assert.True(Find("PreLevelPanel").activeSelf);
            Assert.Contains("No helper cat", Player.Show());
        }

        [Fact]
        public void ALockedLevelOrCityDoesNotOpenAndALockedCityShowsItsHint()
        {
            FlowTests.BootToMap();
            // A tap on a locked level reports failure and leaves the pre-level panel closed.
            Assert.False(Player.Tap("Level_2"));
            Assert.False(MapReferences.instance.preLevelPanel.activeSelf);
            Assert.False(Player.Tap("City_London"));

            // The next-city arrow does not leave the map while London is locked. It keeps the
            // Village map and shows a hint that starts "Finish the last level".
            Assert.True(Player.Tap("NextCity"));
            Player.Frames(20);
            Assert.Equal(MapScene.Name, FlowTests.ActiveScene);
            Assert.Equal(City.Village, CitySelecter.instance.CurrentCity);
            GameObject hint = Find("MiniHint");
            Assert.True(hint != null && hint.activeInHierarchy);
            Assert.StartsWith("Finish the last level", hint.GetComponentInChildren<Text>().text);
        }

        [Fact]
        public void SwitchingToAnOpenCityLoadsItsMap()
        {
            // The next city's first level is open already, so only the new city changes the file.
            new ProgressFile(new[] { 0 }, 1, 13).SaveToJSON();
            FlowTests.BootToMap();
            // The last level of the newest city, won, opens the next city, and the map says so when it comes back.
            SerializeManager.SetLevelIndex(12, new[] { 13 }, true, false);
            // Unlocking after the win, then reloading through MapLoading, shows the announcement
            // that the next city is open.
            SerializeManager.UnlockNextLevels();
            UnityEngine.SceneManagement.SceneManager.LoadNow("MapLoading", UnityEngine.SceneManagement.LoadSceneMode.Single);
            Assert.True(Engine.RunUntil(() => FlowTests.ActiveScene == MapScene.Name, 300));
            Player.Frames(2);
            Assert.True(Player.Tap("CloseNextCity"));
            // Switching city passes through MapLoading within 10 frames and then reaches the map.
            Assert.True(Player.Tap("NextCity"));
            Assert.True(Engine.RunUntil(() => FlowTests.ActiveScene == "MapLoading", 10));
            Assert.True(Engine.RunUntil(() => FlowTests.ActiveScene == MapScene.Name, 300));
            Player.Frames(2);
            Assert.Equal(City.London, CitySelecter.instance.CurrentCity);
            // The London map is loaded, so level 1 is gone, level 13 is present and the London map
            // prefab is in the scene.
            Assert.Null(MapLevel(1));
            Assert.NotNull(MapLevel(13));
            Assert.NotNull(Find("LondonMap(Clone)"));
        }
    
        [Fact]
        public void LivesRegenerateWithTimeADefeatCostsOneAndTheyAreBoughtForGoldfish()
        {
            PlayerPrefs.SetInt("LifesCount", 3);
            // With 3 lives and a last update 31 minutes back, the map is expected to show one life
            // regained, so the label reads 4.
            PlayerPrefs.SetString("lastLifesUpdateTime", DateTime.Now.AddMinutes(-31).ToString(CultureInfo.InvariantCulture));
            FlowTests.BootToMap();
            Assert.Equal("4", Find("Lives").GetComponent<Text>().text);

            MakeAMove(PlayFromMap(1));
            // Quitting home mid-level after a move costs one life, taking 4 down to 3.
            Assert.True(Player.Tap("Pause"));
            Assert.True(Player.Tap("Home"));
            Assert.True(Player.Tap("Ok"));
            Assert.True(Engine.RunUntil(() => FlowTests.ActiveScene == MapScene.Name, 600));
            Player.Frames(2);
            Assert.Equal(3, LifeController.LifesCount);
            Assert.Equal("3", Find("Lives").GetComponent<Text>().text);

            CoinsManager.Add(30);
            int coins = CoinsManager.CoinsCount;
            // Buying lives in the shop fills them to the maximum for 20 goldfish.
            Assert.True(Player.Tap("LivesShopButton"));
            Assert.True(Player.Tap("BuyLives"));
            Assert.Equal(LifeController.lifesMaximum, LifeController.LifesCount);
            Assert.Equal(coins - 20, CoinsManager.CoinsCount);

            // With no lives left, Play offers to restore them for goldfish.
            Assert.True(Player.Tap("CloseShop"));
            // Empties the lives so the Play button offers to restore them.
            while (LifeController.LifesCount > 0)
                LifeController.Decrement();
            Assert.True(Player.Tap("Level_1"));
            Assert.True(Player.Tap("Play"));
            // Restoring from the Play offer costs another 20, for 40 since the balance was read.
            Assert.True(Player.Tap("BuyLifes"));
            Assert.Equal(LifeController.lifesMaximum, LifeController.LifesCount);
            Assert.Equal(coins - 40, CoinsManager.CoinsCount);
        }
    
        [Fact]
        public void TheDailyRewardIsTakenFromTheMap()
        {
            FlowTests.BootToMap();
            int coins = CoinsManager.CoinsCount;
            Assert.True(Player.Tap("DailyRewardButton"));
            // The x2 button, enabled as the ad can be had, shows the video, which pays its goldfish.
            Assert.True(Player.Tap("DailyRewardX2Button"));
            // The x2 video pays one goldfish. ++coins moves the expected balance before the
            // comparison, so the later check adds 20 on top of it.
            Assert.Equal(++coins, CoinsManager.CoinsCount);
            // Only day 0 can be taken. Once taken it is saved as lastId 0 and cannot be tapped
            // again.
            Assert.False(Player.Tap("Day_1"));
            Assert.True(Player.Tap("Day_0"));
            Assert.True(Player.Tap("TakeReward"));
            Assert.Equal(coins + 20, CoinsManager.CoinsCount);
            Assert.Equal(0, Configurations.GetDailyRewardHistory().lastId);
            Assert.False(Player.Tap("Day_0"));
        }

        [Fact]
        public void DailyTasksShowTheTasksASmallCatTapCountsAndTheBigPrizeIsGiven()
        {
            // Seed 1 decides which daily tasks come up, and the test expects exactly one cat-tap
            // task among them.
            UnityEngine.Random.InitState(1);
            FlowTests.BootToMap();
            Assert.True(Player.Tap("DailyTasksButton"));
            Player.Frames(10);
            Transform tasks = Find("Tasks").transform;
            Assert.Equal(DailyTasksManager.instance.currentTasks.Count, tasks.GetComponentsInChildren<DailyTaskElementPrefab>().Length);
            Text catTap = tasks.GetComponentInChildren<CatTapDailyTaskPrefab>().transform.Find("Active/Progress/ProgressText").GetComponent<Text>();
            Assert.Equal("0/5", catTap.text);

            // Tapping SmallCat_0 twice still counts once, so three taps give a count of 2. Five
            // different cats finish the task.
            Assert.True(Player.Tap("SmallCat_0"));
            Assert.True(Player.Tap("SmallCat_0"));
            Assert.True(Player.Tap("SmallCat_1"));
            var catTask = DailyTasksManager.instance.currentTasks.OfType<CatTapDailyTask>().Single();
            Assert.Equal(2, catTask.GetCountOfTappedCats());
            // Kept for the next run before the task is done.
            Assert.Equal(2, Configurations.GetCatTapDailyProgress().Length);

            for (int i = 2; i < 5; i++)
                Assert.True(Player.Tap("SmallCat_" + i));
            Assert.Equal(DailyTaskState.Completed, catTask.State);
            // Registers progress straight into the manager, then reopens the panel so it shows the
            // current task states.
            DailyTasksManager.instance.RegisterStars(1, 10);
            DailyTasksManager.instance.RegisterFirstAttempt();
            Assert.True(Player.Tap("CloseDailyTasks"));
            Assert.True(Player.Tap("DailyTasksButton"));
            Player.Frames(10);
            // Keeps tapping until no reward is left to take, which should leave the big prize
            // panel open.
            while (Player.Tap("TakeTaskReward"))
            {
            }
            Assert.True(Find("BigPrizePanel").activeSelf);
            // The prize the panel shows is the one given.
            Assert.Equal("X50", Find("BigPrizePanel").GetComponentInChildren<Text>().text);
            int coins = CoinsManager.CoinsCount;
            Assert.True(Player.Tap("TakeBigPrize"));
            // Taking the big prize adds the 50 its label shows and clears the ready flag.
            Assert.Equal(coins + 50, CoinsManager.CoinsCount);
            Assert.False(DailyTasksManager.instance.BigPrizeReadyToGive);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ABonusAndAFridgeAreBoughtForGoldfishAndTheFridgePaysOut()
        {
            // Starts the balance at 500 so both purchases can go through.
            PlayerPrefs.SetInt("CoinsCount", 500);
            // As in a run where no level has loaded yet.
            BonusManager.bonusButtons = null;
            FlowTests.BootToMap();
            int coins = CoinsManager.CoinsCount;
            int bombs = BonusManager.GetBonusCount(BonusType.Bomb);
            Assert.True(Player.Tap("BonusShopButton"));
            Assert.True(Player.Tap("BuyBomb"));
            Assert.Equal(bombs + 1, BonusManager.GetBonusCount(BonusType.Bomb));
            // A bomb costs 40 and a fridge 100, for 140 in all.
            Assert.Equal(coins - 40, CoinsManager.CoinsCount);

            Assert.True(Player.Tap("FridgeShopButton"));
            Assert.True(Player.Tap("BuyFridge"));
            Assert.Equal(coins - 140, CoinsManager.CoinsCount);
            Assert.True(Engine.RunUntil(() => Find("FridgeTake") != null, 300));
            Transform rewards = Find("FridgeRewardPanel").transform.Find("Rewards");
            Assert.True(rewards.childCount > 0);
            // The expected balance is the balance after both buys plus the first reward's label.
            // For example, a start of 500 with a label of 25 expects 385.
            int paid = coins - 140 + int.Parse(rewards.GetChild(0).GetComponentInChildren<Text>().text);
            Assert.True(Player.Tap("FridgeTake"));
            Assert.Equal(paid, CoinsManager.CoinsCount);
            // The reward cannot be taken a second time.
            Assert.False(Player.Tap("FridgeTake"));

            // The bomb counter, hidden mid-count by the fridges' folder, counts the next bomb bought.
            Assert.True(Player.Tap("BonusShopButton"));
            Assert.True(Player.Tap("BuyBomb"));
            // Gives the counter 100 frames to finish before its text is compared with the stored
            // bomb count.
            Player.Frames(100);
            Assert.Equal(BonusManager.GetBonusCount(BonusType.Bomb).ToString(), Find("BombCount").GetComponent<Text>().text);
        }

        [Fact]
        public void SoundAndMusicFlagsSwitchAndAreKept()
        {
            FlowTests.BootToMap();
            Assert.True(Player.Tap("SettingsButton"));
            Assert.True(Player.Tap("SoundFlag"));
            Assert.True(Player.Tap("MusicFlag"));
            Assert.False(SoundSystem.instance.SoundOn);
            Assert.False(SoundSystem.instance.MusicOn);

            // Resetting the engine and booting again keeps PlayerPrefs. SoundOn is stored as 0 and
            // reads 1 when missing, so both flags stay off after the restart.
            Engine.Reset();
            Player.Boot();
            Assert.Equal(0, PlayerPrefs.GetInt("SoundOn", 1));
            Assert.False(SoundSystem.instance.SoundOn);
            Assert.False(SoundSystem.instance.MusicOn);
            Assert.True(Player.Tap("SettingsButton"));
            Assert.True(Player.Tap("SoundFlag"));
            // A second tap on the sound flag turns sound back on.
            Assert.True(SoundSystem.instance.SoundOn);
        }

        [Fact]
        public void TheRateGamePanelOpensItsMarketLink()
        {
            FlowTests.BootToMap();
            Assert.True(Player.Tap("SettingsButton"));
            Assert.True(Player.Tap("RateGameButton"));
            // Rate opens the asserted market link and records hadRatedTheGame as 1.
            Assert.True(Player.Tap("Rate"));
            Assert.Equal("market://details?id=com.renrilia.catcafe", Application.OpenedUrls.Last());
            Assert.Equal(1, PlayerPrefs.GetInt("hadRatedTheGame"));
        }
    
        [Fact]
        public void ThePauseMenuResumesRestartsAndQuitsToTheMap()
        {
            FlowTests.BootToMap();
            Level level = PlayFromMap(1);
            Assert.True(Player.Tap("Pause"));
            // Pausing sets the time scale to 0. Resuming starts time again and removes the pause
            // panel.
            Assert.Equal(0f, Time.timeScale);
            Assert.True(Player.Tap("Resume"));
            Assert.True(Time.timeScale > 0f);
            Assert.False(Find("PausePanel") != null);

            MakeAMove(level);
            // One move uses one of the level's 30 steps.
            Assert.Equal(29, StepManager.numSteps);
            int lives = LifeController.LifesCount;
            Assert.True(Player.Tap("Pause"));
            // Restarting after a move costs a life and reloads through LevelLoading with 30 steps.
            Assert.True(Player.Tap("Restart"));
            Assert.True(Player.Tap("Ok"));
            Assert.True(Engine.RunUntil(() => FlowTests.ActiveScene == "LevelLoading", 100));
            Assert.True(Engine.RunUntil(() => FlowTests.ActiveScene == LevelScene.Name && Level.level != null, 300));
            TestWorld.SettleLevel();
            Assert.Equal(30, StepManager.numSteps);
            Assert.Equal(lives - 1, LifeController.LifesCount);

            Assert.True(Player.Tap("Pause"));
            // Going home straight after the restart, with no move made, leaves lives one lower
            // than before the restart, with no further loss.
            Assert.True(Player.Tap("Home"));
            Assert.True(Engine.RunUntil(() => FlowTests.ActiveScene == MapScene.Name, 300));
            Assert.Equal(lives - 1, LifeController.LifesCount);
        }

        [Fact]
        public void TheCheatButtonsDebugControlsUnlockLevelsAndResetProgress()
        {
            FlowTests.BootToMap();
            // One tap alone leaves the debug panel closed.
            Assert.True(Player.Tap("CheatButton"));
            Assert.False(Find("DebugUI") != null);
            OpenDebugControls();
            // UnlockAll reloads the map through MapLoading with level 12 and the London city
            // button open.
            Assert.True(Player.Tap("UnlockAll"));
            Assert.True(Engine.RunUntil(() => FlowTests.ActiveScene == "MapLoading", 10));
            Assert.True(Engine.RunUntil(() => FlowTests.ActiveScene == MapScene.Name, 300));
            Player.Frames(2);
            Assert.True(MapLevel(12).GetComponent<Button>().interactable);
            Assert.True(Find("City_London").GetComponent<Button>().interactable);

            OpenDebugControls();
            // ResetProgress reloads the map with only level 1 open and London locked again.
            Assert.True(Player.Tap("ResetProgress"));
            Assert.True(Engine.RunUntil(() => FlowTests.ActiveScene == "MapLoading", 10));
            Assert.True(Engine.RunUntil(() => FlowTests.ActiveScene == MapScene.Name, 300));
            Player.Frames(2);
            Assert.True(MapLevel(1).GetComponent<Button>().interactable);
            Assert.False(MapLevel(2).GetComponent<Button>().interactable);
            Assert.False(Find("City_London").GetComponent<Button>().interactable);
        }
    }
}
