/*
 * Builds the super cat system by hand on a fresh device, gives it three cat cards and checks
 * choosing, cycling, and that the choice survives into a new instance. StartDevice clears the
 * static instances an earlier test may have left, mutes sound and log events, sets the goldfish
 * balance, builds SoundSystem, CoinsManager and SuperCatSystem, and runs one frame. NewSettings
 * supplies the catalog settings, which the second instance needs again.
 */
using System;
using System.IO;
using System.Reflection;
using RenriLia.Data;
using RenriLia.Data.Localization;
using RenriLia.Data.Serializable;
using RenriLia.Debug;
using RenriLia.Game;
using RenriLia.Graphics.RewardVisualization;
using RenriLia.Interface;
using RenriLia.Miscellaneous.DailyReward;
using RenriLia.Miscellaneous.SuperCats;
using RenriLia.Services;
using RenriLia.Sounds;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace RenriLia.Tests
{
    /// <summary>The chosen super cat: choosing among the owned cards, cycling, and the choice kept.</summary>
    [Collection("Engine")]
    public class SuperCatsTests
    {
        /// <summary>
        /// Frank's price in goldfish, set on his consumable item settings.
        /// </summary>
        private const int CardCost = 300;

        /// <summary>A fresh data folder and engine with the given goldfish, and the persistent systems a scene holds.</summary>
        private static SuperCatSystem StartDevice(int goldfish)
        {
            TestWorld.FreshDevice();
            // Statics are nulled so the components built below become the instances rather than
            // those of an earlier test.
            SuperCatSystem.instance = null;
            SoundSystem.instance = null;
            GoToShopPanel.instance = null;

            DebugSettings debugSettings = ScriptableObject.CreateInstance<DebugSettings>();
            debugSettings.enableLogEvents = false;
            DebugControlled.settings = debugSettings;
            PlayerPrefs.SetInt("SoundOn", 0);
            PlayerPrefs.SetInt("CoinsCount", goldfish);

            SuperCatSystem system = null;
            Engine.Build(() =>
            {
                new GameObject("SoundSystem").AddComponent<SoundSystem>();
                TestWorld.SetField(new GameObject("CoinsManager").AddComponent<CoinsManager>(), "rewardOnAdRewarded", false);
                system = new GameObject("SuperCatSystem").AddComponent<SuperCatSystem>();
                system.settings = NewSettings();
            });
            // One frame lets the components built above run their start-up before the test uses
            // them.
            Engine.Frame();
            return system;
        }

        /// <summary>Frank sold for CardCost goldfish; Emma and Ivan only given.</summary>
        private static SuperCatSettings NewSettings()
        {
            ConsumableItemSettings price = ScriptableObject.CreateInstance<ConsumableItemSettings>();
            price.Cost = CardCost;
            price.Count = 1;
            SuperCatSettings settings = ScriptableObject.CreateInstance<SuperCatSettings>();
            settings.superCatSettingsList = new SuperCatSettingsList
            {
                settings = new[]
                {
                    new SuperCatSetting { type = SuperCatType.Frank, cost = 400, buyableType = SuperCatBuyableType.InGame, consumableItemSettings = price },
                    new SuperCatSetting { type = SuperCatType.Emma, cost = 400 },
                    new SuperCatSetting { type = SuperCatType.Ivan, cost = 500 }
                }
            };
            return settings;
        }

        [Fact]
        public void ChoosingAndCyclingCatsKeepsTheChoice()
        {
            SuperCatSystem system = StartDevice(0);
            system.AddSuperCatCard(SuperCatType.Frank, 1, false);
            system.AddSuperCatCard(SuperCatType.Emma, 1, false);
            system.AddSuperCatCard(SuperCatType.Ivan, 2, false);

            // The count is of cats, not cards: Ivan's two cards still count once, giving 3.
            Assert.Equal(3, system.GetSuperCatCount());
            Assert.Equal(SuperCatType.None, system.CurrentCatType);
            // Miley has no card, so choosing her leaves the current cat at None.
            system.ChooseCatAsCurrent(SuperCatType.Miley);
            Assert.Equal(SuperCatType.None, system.CurrentCatType);

            system.ChooseCatAsCurrent(SuperCatType.Emma);
            Assert.Equal(SuperCatType.Emma, system.CurrentCatType);
            // Cycling forward follows the order Frank, Emma, Ivan and wraps from Ivan to Frank;
            // cycling backward from Frank returns to Ivan.
            system.CycleChoosenCat(true);
            Assert.Equal(SuperCatType.Ivan, system.CurrentCatType);
            system.CycleChoosenCat(true);
            Assert.Equal(SuperCatType.Frank, system.CurrentCatType);
            system.CycleChoosenCat(false);
            Assert.Equal(SuperCatType.Ivan, system.CurrentCatType);

            // A later run reads the same choice from the saved data.
            UnityEngine.Object.DestroyImmediate(system.gameObject);
            SuperCatSystem.instance = null;
            // The new instance gets no card calls, so the Ivan choice and his two cards can only
            // come from the saved data.
            var again = new GameObject("SuperCatSystem").AddComponent<SuperCatSystem>();
            again.settings = NewSettings();
            Assert.Equal(SuperCatType.Ivan, again.CurrentCatType);
            Assert.Equal(2, Configurations.GetSuperCatCatalogHistory().GetCardCount(SuperCatType.Ivan));
        }
    }
}
