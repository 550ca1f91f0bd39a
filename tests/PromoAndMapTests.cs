using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using RenriLia.Data;
using RenriLia.Data.Promo;
using RenriLia.Data.Serializable;
using RenriLia.Debug;
using RenriLia.Interface;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace RenriLia.Tests
{
    /// <summary>Promos with expiry and the map's hand-over of the chosen level.</summary>
    [Collection("Engine")]
    public class PromoAndMapTests
    {
        public PromoAndMapTests()
        {
            TestWorld.FreshDevice();
            MainMenu.instance = null;
        }

        private static void RunSeconds(float seconds)
        {
            for (int i = 0; i < Mathf.CeilToInt(seconds / Engine.FrameStep); i++)
            {
                Engine.Frame();
            }
        }

        [Fact]
        public void PromoIsRecordedInItsHistoryAndStopsAtItsExpiry()
        {
            DebugControlled.settings = ScriptableObject.CreateInstance<DebugSettings>();

            var settings = ScriptableObject.CreateInstance<LocalPromoSettings>();
            settings.PromoName = "spring";
            settings.ShortContentString = "100gf";
            settings.ExpireMinuteTime = 1;
            settings.IsActive = true;
            var now = new DateTime(2024, 5, 1, 10, 0, 0);
            settings.SetDateTime(now);

            var panel = new GameObject("PromoPanel").AddComponent<PromoPanel>();
            var buttonObject = new GameObject("PromoButton");
            buttonObject.AddComponent<Button>();
            var timer = buttonObject.AddComponent<ExpireTimer>();
            TestWorld.SetField(timer, "expireTimeText", new GameObject("ExpireTimeText").AddComponent<Text>());
            var button = buttonObject.AddComponent<PromoButton>();
            TestWorld.SetField(button, "promoPanel", panel);
            TestWorld.SetField(button, "expireTimer", timer);
            TestWorld.SetField(button, "imageExamples", new GameObject[0]);

            button.Initialize(settings);

            LocalPromoContainer recorded = Configurations.GetPromoHistory().Get(settings);
            Assert.NotNull(recorded);
            Assert.True(recorded.IsActive);
            Assert.False(recorded.IsUsedOrExpired);
            Assert.Equal(now.AddMinutes(1), DateTime.Parse(recorded.FinishDateTimeString, CultureInfo.InvariantCulture));
            Assert.Equal(now.AddMinutes(1), settings.GetFinishDateTime());

            RunSeconds(55);
            Assert.True(buttonObject.activeSelf);
            Assert.False(Configurations.GetPromoHistory().Get(settings).IsUsedOrExpired);

            RunSeconds(10);
            Assert.False(buttonObject.activeSelf);
            LocalPromoContainer expired = Configurations.GetPromoHistory().Get(settings);
            Assert.True(expired.IsUsedOrExpired);
            Assert.False(expired.IsActive);
            Assert.Single(Configurations.GetPromoHistory().PromoContainers);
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
