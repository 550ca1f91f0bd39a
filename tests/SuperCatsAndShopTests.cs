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
    /// <summary>Super cat cards bought with goldfish, the chosen cat, and the shop's store packs.</summary>
    [Collection("Engine")]
    public class SuperCatsAndShopTests
    {
        private const int CardCost = 300;

        /// <summary>A fresh data folder and engine with the given goldfish, and the persistent systems a scene holds.</summary>
        private static SuperCatSystem StartDevice(int goldfish)
        {
            TestWorld.FreshDevice();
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

        /// <summary>The catalog's buy button for Frank.</summary>
        private static Button MakeFrankBuyButton()
        {
            CatBuyButton buyButton = null;
            Engine.Build(() =>
            {
                var go = new GameObject("CatBuyButton");
                go.AddComponent<Button>();
                go.AddComponent<IAPButton>();
                buyButton = go.AddComponent<CatBuyButton>();
                TestWorld.SetField(buyButton, "inGameContent", new GameObject("InGameContent"));
                TestWorld.SetField(buyButton, "storeContent", new GameObject("StoreContent"));
            });
            buyButton.Initialize(SuperCatType.Frank);
            return buyButton.GetComponent<Button>();
        }

        [Fact]
        public void CardBoughtWithGoldfishUnlocksTheCatAndTakesTheCost()
        {
            SuperCatSystem system = StartDevice(500);
            Button buy = MakeFrankBuyButton();

            Assert.False(system.CatIsUnlocked(SuperCatType.Frank));
            Assert.True(buy.Press());
            Engine.Frame();

            Assert.True(system.CatIsUnlocked(SuperCatType.Frank));
            Assert.Equal(1, Configurations.GetSuperCatCatalogHistory().GetCardCount(SuperCatType.Frank));
            Assert.Equal(500 - CardCost, CoinsManager.CoinsCount);
            Assert.Equal(500 - CardCost, PlayerPrefs.GetInt("CoinsCount"));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TooFewGoldfishOpensTheGoToShopPanelAndTakesNothing()
        {
            SuperCatSystem system = StartDevice(CardCost - 1);
            Button buy = MakeFrankBuyButton();
            new GameObject("GoToShopPanel").AddComponent<GoToShopPanel>();
            SceneManager.Register("Shop", () => new GameObject("ShopScene"));
            try
            {
                Assert.True(buy.Press());
                Engine.Frames(5);

                Assert.Contains("Shop", SceneManager.LoadedSceneNames);
                Assert.False(system.CatIsUnlocked(SuperCatType.Frank));
                Assert.Equal(CardCost - 1, CoinsManager.CoinsCount);
                Assert.Empty(Engine.Errors);
            }
            finally
            {
                // The host's own scenes come back for the tests after this one.
                Host.Scenes.Register();
            }
        }

        [Fact]
        public void ChoosingAndCyclingCatsKeepsTheChoice()
        {
            SuperCatSystem system = StartDevice(0);
            system.AddSuperCatCard(SuperCatType.Frank, 1, false);
            system.AddSuperCatCard(SuperCatType.Emma, 1, false);
            system.AddSuperCatCard(SuperCatType.Ivan, 2, false);

            Assert.Equal(3, system.GetSuperCatCount());
            Assert.Equal(SuperCatType.None, system.CurrentCatType);
            system.ChooseCatAsCurrent(SuperCatType.Miley);
            Assert.Equal(SuperCatType.None, system.CurrentCatType);

            system.ChooseCatAsCurrent(SuperCatType.Emma);
            Assert.Equal(SuperCatType.Emma, system.CurrentCatType);
            system.CycleChoosenCat(true);
            Assert.Equal(SuperCatType.Ivan, system.CurrentCatType);
            system.CycleChoosenCat(true);
            Assert.Equal(SuperCatType.Frank, system.CurrentCatType);
            system.CycleChoosenCat(false);
            Assert.Equal(SuperCatType.Ivan, system.CurrentCatType);

            // A later run reads the same choice from the saved data.
            UnityEngine.Object.DestroyImmediate(system.gameObject);
            SuperCatSystem.instance = null;
            var again = new GameObject("SuperCatSystem").AddComponent<SuperCatSystem>();
            again.settings = NewSettings();
            Assert.Equal(SuperCatType.Ivan, again.CurrentCatType);
            Assert.Equal(2, Configurations.GetSuperCatCatalogHistory().GetCardCount(SuperCatType.Ivan));
        }
    
        [Fact]
        public void ShopPurchaseThroughTheBillingStandInStaysUnpaidAndAddsNothing()
        {
            StartDevice(40);
            var pack = new ShopPackSetting
            {
                titleLocID = "ShopPackTitle",
                descriptionLocID = "ShopPackDescription",
                productId = "goldfish_pack_small",
                content = new[] { new DailyReward(100, RewardType.Goldfish) }
            };

            ShopPackPrefab shopPack = null;
            Engine.Build(() =>
            {
                RewardVisualizationSystem.instance = null;
                new GameObject("RewardVisualizationSystem").AddComponent<RewardVisualizationSystem>();

                var element = new GameObject("ImageCountElement");
                var image = new GameObject("Image").AddComponent<Image>();
                var count = new GameObject("Count").AddComponent<Text>();
                image.transform.SetParent(element.transform, false);
                count.transform.SetParent(element.transform, false);
                TestWorld.SetField(TestWorld.SetField(element.AddComponent<ImageCountElement>(), "image", image), "countText", count);

                var go = new GameObject("ShopPack");
                var title = new GameObject("Title");
                title.AddComponent<Text>();
                var description = new GameObject("Description");
                description.AddComponent<Text>();
                var place = new GameObject("Content");
                title.transform.SetParent(go.transform, false);
                description.transform.SetParent(go.transform, false);
                place.transform.SetParent(go.transform, false);
                shopPack = go.AddComponent<ShopPackPrefab>();
                TestWorld.SetField(shopPack, "titleText", title.AddComponent<LocalizedText>());
                TestWorld.SetField(shopPack, "descriptionText", description.AddComponent<LocalizedText>());
                TestWorld.SetField(shopPack, "illustrationImage", go.AddComponent<Image>());
                TestWorld.SetField(shopPack, "imageCountElementPrefab", Engine.Prefab(element));
                TestWorld.SetField(shopPack, "placeForImageCountElements", place.transform);
                TestWorld.SetField(shopPack, "iapButton", go.AddComponent<IAPButton>());
            });
            shopPack.Initialize(pack);

            IAPButton store = shopPack.GetComponent<IAPButton>();
            PurchaseFailureReason? failure = null;
            store.onPurchaseFailed.AddListener((product, reason) => failure = reason);
            Assert.Equal("goldfish_pack_small", store.productId);
            Assert.Equal("X100", shopPack.GetComponentInChildren<ImageCountElement>().GetComponentInChildren<Text>().text);

            store.Purchase();
            Engine.Frames(3);

            Assert.Equal(PurchaseFailureReason.PaymentDeclined, failure);
            Assert.Equal(40, CoinsManager.CoinsCount);
            Assert.Equal(40, PlayerPrefs.GetInt("CoinsCount"));
            Assert.Empty(Engine.Errors);
        }
    }
}
