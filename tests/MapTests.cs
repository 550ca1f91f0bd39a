using System;
using System.Globalization;
using System.Linq;
using RenriLia.Data;
using RenriLia.Debug;
using RenriLia.Game;
using RenriLia.Game.LevelGeneration;
using RenriLia.Game.Levels;
using RenriLia.Game.Marks;
using RenriLia.Services;
using RenriLia.Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace RenriLia.Tests
{
    /// <summary>The map and its menus, through the MainMap builder and taps.</summary>
    [Collection("Engine")]
    public class MapTests
    {
        public MapTests()
        {
            TestWorld.FreshDevice();
            Player.Setup();
        }

        static GameObject Find(string name)
        {
            return GameObject.Find(name);
        }

        static MapLevel MapLevel(int index)
        {
            return LevelObjects.GetMapLevel(index);
        }

        /// <summary>The cheat button's hidden count opens the debug controls.</summary>
        static void OpenDebugControls()
        {
            for (int i = 0; i < 6; i++)
                Assert.True(Player.Tap("CheatButton"));
            Assert.True(Find("DebugUI").activeSelf);
        }

        /// <summary>Taps a level on the map and plays it from the pre-level panel; returns once the board takes input.</summary>
        internal static Level PlayFromMap(int index)
        {
            Assert.True(Player.Tap("Level_" + index));
            Assert.True(Player.Tap("Play"));
            Assert.True(Engine.RunUntil(() => FlowTests.ActiveScene == LevelScene.Name && Level.level != null, 300));
            TestWorld.SettleLevel();
            return Level.level;
        }

        /// <summary>A swipe that makes a line, found as the hint prompter finds one.</summary>
        internal static void MakeAMove(Level level)
        {
            Direction direction = Direction.None;
            SimpleMark mark = level.GetPreCombination(ref direction, false)[2];
            Table table = UnityEngine.Object.FindObjectOfType<Table>();
            int index = Enumerable.Range(0, table.Count).First(i => (table[i].transform.position - mark.thisTransform.position).sqrMagnitude < 0.01f);
            int[] rows = Configurations.GetLevelSettings(SerializeManager.levelIndex).rowsCount;
            int y = 0;
            while (index >= rows[y])
                index -= rows[y++];
            Assert.True(Player.Swipe(index, y, direction.ToString()));
            TestWorld.SettleLevel();
        }

        [Fact]
        public void LevelOneFromTheMapIsPlayedAndTheMapShowsLevelTwoOpenWithTheStarsWon()
        {
            FlowTests.BootToMap();
            Assert.True(MapLevel(1).GetComponent<Button>().interactable);
            Assert.False(MapLevel(2).GetComponent<Button>().interactable);
            OpenDebugControls();
            Assert.True(Player.Tap("AutoPlayer"));
            try
            {
                Assert.True(Player.Tap("CloseDebug"));
                Assert.True(Player.Tap("Level_1"));
                Assert.True(Find("PreLevelPanel").activeSelf);
                Assert.True(Player.Tap("Play"));
                Assert.True(Engine.RunUntil(() => FlowTests.ActiveScene == LevelScene.Name, 300));
                Assert.True(Engine.RunUntil(() => Find("VictoryPanel") != null && Find("VictoryPanel").activeInHierarchy, 5000));
            }
            finally
            {
                DebugControlled.settings.autoPlayMode = false;
            }
            int stars = SerializeManager.GetStarsCountFromHistory(1);
            Assert.True(stars > 0);

            Assert.True(Player.Tap("Map"));
            Assert.True(Engine.RunUntil(() => FlowTests.ActiveScene == MapScene.Name, 300));
            Player.Frames(2);
            Assert.True(MapLevel(2).GetComponent<Button>().interactable);
            Assert.False(MapLevel(3).GetComponent<Button>().interactable);
            Assert.Equal(stars, Enumerable.Range(1, 3).Count(i => MapLevel(1).transform.Find("Star" + i).GetComponent<Image>().enabled));
        }
    
        [Fact]
        public void ALockedLevelOrCityDoesNotOpenAndALockedCityShowsItsHint()
        {
            FlowTests.BootToMap();
            Assert.False(Player.Tap("Level_2"));
            Assert.False(MapReferences.instance.preLevelPanel.activeSelf);
            Assert.False(Player.Tap("City_London"));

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
            FlowTests.BootToMap();
            SerializeManager.UnlockNextCity();
            Assert.True(Player.Tap("NextCity"));
            Assert.True(Engine.RunUntil(() => FlowTests.ActiveScene == "MapLoading", 10));
            Assert.True(Engine.RunUntil(() => FlowTests.ActiveScene == MapScene.Name, 300));
            Player.Frames(2);
            Assert.Equal(City.London, CitySelecter.instance.CurrentCity);
            Assert.Null(MapLevel(1));
            Assert.NotNull(MapLevel(13));
            Assert.NotNull(Find("LondonMap(Clone)"));
        }
    
        [Fact]
        public void LivesRegenerateWithTimeADefeatCostsOneAndTheyAreBoughtForGoldfish()
        {
            PlayerPrefs.SetInt("LifesCount", 3);
            PlayerPrefs.SetString("lastLifesUpdateTime", DateTime.Now.AddMinutes(-31).ToString(CultureInfo.InvariantCulture));
            FlowTests.BootToMap();
            Assert.Equal("4", Find("Lives").GetComponent<Text>().text);

            MakeAMove(PlayFromMap(1));
            Assert.True(Player.Tap("Pause"));
            Assert.True(Player.Tap("Home"));
            Assert.True(Player.Tap("Ok"));
            Assert.True(Engine.RunUntil(() => FlowTests.ActiveScene == MapScene.Name, 600));
            Player.Frames(2);
            Assert.Equal(3, LifeController.LifesCount);
            Assert.Equal("3", Find("Lives").GetComponent<Text>().text);

            CoinsManager.Add(30);
            int coins = CoinsManager.CoinsCount;
            Assert.True(Player.Tap("LivesShopButton"));
            Assert.True(Player.Tap("BuyLives"));
            Assert.Equal(LifeController.lifesMaximum, LifeController.LifesCount);
            Assert.Equal(coins - 20, CoinsManager.CoinsCount);
        }
    }
}
