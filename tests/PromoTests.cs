/*
 * Boots the map on a fresh device and drives the promo offer by taps: buying the goldfish kit,
 * letting the offer run out, and reading its remaining time from a remote config written into the
 * data folder. A second test checks that the bonus city's prize panel keeps a single prize across
 * a pause and a resume. Engine.Reset followed by Player.Boot restarts the game on the same data
 * folder, while FreshDevice gives a new one.
 */
using System;
using System.Linq;
using RenriLia.Game;
using RenriLia.Game.Bonuses;
using RenriLia.Host;
using RenriLia.Miscellaneous.SuperCats;
using RenriLia.Services;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace RenriLia.Tests
{
    /// <summary>The promo offer that the map picks and shows, through the MainMap builder and taps.</summary>
    [Collection("Engine")]
    public class PromoTests : IDisposable
    {
        public PromoTests()
        {
            TestWorld.FreshDevice();
            Player.Setup();
        }

        /// <summary>Nothing the scenes ran threw.</summary>
        public void Dispose()
        {
            // xUnit builds and disposes one instance per test, so any error the engine logged
            // during a test fails that test here.
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TheMapsPromoOfferIsBoughtForGoldfishOrExpiresAndStaysGoneOnTheNextRun()
        {
            // 60 goldfish cover the kit's price checked below: after buying, the balance is the
            // old one minus 50 plus the 100 the kit gives.
            PlayerPrefs.SetInt("CoinsCount", 60);
            FlowTests.BootToMap();
            Assert.Matches(@"^0[01]:\d\d$", GameObject.Find("ExpireTime").GetComponent<Text>().text);
            GameObject promoButton = GameObject.Find("PromoButton");
            Assert.True(Player.Tap("PromoButton"));
            Assert.Equal("Goldfish kit", GameObject.Find("PromoPanel").transform.Find("Title").GetComponent<Text>().text);
            Assert.Empty(promoButton.GetComponentsInChildren<SuperCatCardObject>().Concat(GameObject.Find("PromoPanel").GetComponentsInChildren<SuperCatCardObject>()));
            int coins = CoinsManager.CoinsCount, bombs = BonusManager.GetBonusCount(BonusType.Bomb);
            Assert.True(Player.Tap("BuyPromo"));
            Assert.Equal(coins - 50 + 100, CoinsManager.CoinsCount);
            Assert.Equal(bombs + 2, BonusManager.GetBonusCount(BonusType.Bomb));
            Assert.Null(GameObject.Find("PromoButton"));

            TestWorld.FreshDevice();
            FlowTests.BootToMap();
            GameObject button = GameObject.Find("PromoButton");
            Assert.True(Player.Tap("PromoButton"));
            // Without a purchase the offer runs out on its own: the button hides within 3500
            // frames and no panel is left open.
            Assert.True(Engine.RunUntil(() => !button.activeSelf, 3500));
            Assert.Null(GameObject.Find("PromoPanel"));
            // Reset without FreshDevice keeps the data folder, so the next boot shows whether the
            // expiry was saved.
            Engine.Reset();
            Player.Boot();
            Assert.Null(GameObject.Find("PromoButton"));

            // The remote offer, an hour and a half from its end, shows its hour.
            string format = "yyyy/MM/dd HH:mm:ss zzz";
            // Dates use the invariant culture so the slashes and the offset come out as the format
            // says on any machine; with 90 minutes left the timer shows 1 h, whole hours only.
            System.IO.File.WriteAllText(System.IO.Path.Combine(Application.persistentDataPath, "remote-config.json"),
                "{ \"current_promo_type\": \"ingamepromo\", \"current_promo_name\": \"hour_kit\", \"promo_kit_content\": \"100gf\", \"current_inGamePromo_cost\": 10, \"current_promo_weight\": 5, "
                + "\"current_promo_start_dateTime\": \"" + DateTime.Now.AddHours(-1).ToString(format, System.Globalization.CultureInfo.InvariantCulture)
                + "\", \"current_promo_expire_dateTime\": \"" + DateTime.Now.AddMinutes(90).ToString(format, System.Globalization.CultureInfo.InvariantCulture) + "\" }");
            Engine.Reset();
            Player.Boot();
            Assert.Equal("1 h", GameObject.Find("ExpireTime").GetComponent<Text>().text);
        }

        [Fact]
        public void TheBonusCityPrizePanelShowsItsPrizeOnceAfterAResume()
        {
            PlayerPrefs.SetInt("BonusCityIsFinished", 1);
            FlowTests.BootToMap();
            Assert.True(Engine.RunUntil(() => GameObject.Find("PromoCityVictoryPanel") != null, 200));
            Transform prize = GameObject.Find("PromoCityVictoryPanel").transform.Find("Prize");
            Assert.Equal(1, prize.childCount);
            var handler = UnityEngine.Object.FindObjectOfType<PromoCityHandler>();
            Engine.Send(handler, "OnApplicationPause", true);
            Engine.Send(handler, "OnApplicationPause", false);
            Player.Frames(50);
            Assert.Equal(1, prize.childCount);
        }
    }
}
