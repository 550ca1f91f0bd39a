using System;
using RenriLia.Data;
using RenriLia.Game;
using RenriLia.Game.Bonuses;
using RenriLia.Host;
using RenriLia.Interface;
using RenriLia.Services;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace RenriLia.Tests
{
    /// <summary>The promo offer that the map picks and shows, through the MainMap builder and taps; the map's hand-over of the chosen level.</summary>
    [Collection("Engine")]
    public class PromoAndMapTests : IDisposable
    {
        public PromoAndMapTests()
        {
            TestWorld.FreshDevice();
            Player.Setup();
        }

        /// <summary>Nothing the scenes ran threw.</summary>
        public void Dispose()
        {
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TheMapsPromoOfferIsBoughtForGoldfishOrExpiresAndStaysGoneOnTheNextRun()
        {
            PlayerPrefs.SetInt("CoinsCount", 60);
            FlowTests.BootToMap();
            Assert.Matches(@"^0[01]:\d\d$", GameObject.Find("ExpireTime").GetComponent<Text>().text);
            Assert.True(Player.Tap("PromoButton"));
            Assert.Equal("Goldfish kit", GameObject.Find("PromoPanel").transform.Find("Title").GetComponent<Text>().text);
            int coins = CoinsManager.CoinsCount, bombs = BonusManager.GetBonusCount(BonusType.Bomb);
            Assert.True(Player.Tap("BuyPromo"));
            Assert.Equal(coins - 50 + 100, CoinsManager.CoinsCount);
            Assert.Equal(bombs + 2, BonusManager.GetBonusCount(BonusType.Bomb));
            Assert.Null(GameObject.Find("PromoButton"));

            TestWorld.FreshDevice();
            FlowTests.BootToMap();
            GameObject button = GameObject.Find("PromoButton");
            Assert.True(Player.Tap("PromoButton"));
            Assert.True(Engine.RunUntil(() => !button.activeSelf, 3500));
            Assert.Null(GameObject.Find("PromoPanel"));
            Engine.Reset();
            Player.Boot();
            Assert.Null(GameObject.Find("PromoButton"));
        }

        [Fact]
        public void SetLevelIndexesHandsTheChosenLevelToSerializeManager()
        {
            new GameObject("MainMenu").AddComponent<MainMenu>();
            Engine.Frame();

            MainMenu.instance.SetLevelIndexes(12, new[] { 13, 14 }, true, true);

            Assert.Equal(12, SerializeManager.levelIndex);
            Assert.Equal(new[] { 13, 14 }, SerializeManager.NextLevelIndexes);
            Assert.True(SerializeManager.CheckForEndBonusCity());

            MainMenu.instance.SetLevelIndexes(3, new[] { 4 }, false, false);

            Assert.Equal(3, SerializeManager.levelIndex);
            Assert.Equal(new[] { 4 }, SerializeManager.NextLevelIndexes);
            Assert.False(SerializeManager.CheckForEndBonusCity());
        }
    }
}
