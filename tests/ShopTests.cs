/*
 * Runs the shop and the super cat catalog as scenes on a fresh device with no goldfish: running
 * out of steps with too few goldfish opens the shop over the level, a cat card is bought once
 * goldfish are added, and the system language picks Russian texts until the settings switch them
 * to English. The constructor seeds Unity's random numbers and builds a persistent FeatureManager
 * before each test; TextOf and Card find scene objects by name, so the scene must be loaded first.
 */
using System;
using System.Linq;
using RenriLia.Data;
using RenriLia.Game;
using RenriLia.Game.LevelGeneration;
using RenriLia.Game.Marks;
using RenriLia.Host;
using RenriLia.Miscellaneous;
using RenriLia.Miscellaneous.SuperCats;
using RenriLia.ScoreSystem;
using RenriLia.Services;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace RenriLia.Tests
{
    /// <summary>The shop and the super cat catalog, built by the host's scene builders, and the texts in Russian.</summary>
    [Collection("Engine")]
    public class ShopTests
    {
        public ShopTests()
        {
            TestWorld.FreshDevice();
            Player.Setup();
            // A fixed seed keeps the generated board the same on every run, so the move
            // PlayLastStep finds is repeatable.
            UnityEngine.Random.InitState(7);
            // The persistent FeatureManager, as the first scene holds it, with bonuses open from level 1.
            var features = ScriptableObject.CreateInstance<FeauturesSettings>();
            features.levelIdBonusesOpened = 1;
            Engine.Build(() => new GameObject("FeatureManager").AddComponent<FeatureManager>().Set("settings", features));
            // Removing the whole balance leaves 0 goldfish, the starting point these tests rely
            // on.
            CoinsManager.Remove(CoinsManager.CoinsCount);
        }

        static Text TextOf(string name)
        {
            return GameObject.Find(name).GetComponent<Text>();
        }

        static Button Card(int index)
        {
            // Cards are the children of the Cards object in order, so index 0 is the first card,
            // Frank in these tests.
            return GameObject.Find("Cards").transform.GetChild(index).GetComponent<Button>();
        }

        [Fact]
        public void TooFewGoldfishToContinueOpensTheShopWhosePurchaseStaysUnpaid()
        {
            Level level = TestWorld.OpenLevel(1);
            TestWorld.PlayLastStep(level);
            // A level opened without the map before it has already logged the map's missing city sprites.
            int errors = Engine.Errors.Count;

            Assert.True(Player.Tap("Continue"));
            Player.Frames(3);
            Assert.Contains("Shop", SceneManager.LoadedSceneNames);
            Transform packs = GameObject.Find("Packs").transform;
            Assert.Equal("Goldfish", packs.GetChild(0).Find("Title").GetComponent<Text>().text);
            Assert.Equal("X100", packs.GetChild(0).Find("Content").GetChild(0).Find("Count").GetComponent<Text>().text);
            Assert.Equal("Big pack", packs.GetChild(1).Find("Title").GetComponent<Text>().text);

            // Press returns whether the button took the press; a frame later the balance and the
            // steps are both still 0, so pressing Buy alone grants nothing.
            Assert.True(packs.GetChild(0).Find("Buy").GetComponent<Button>().Press());
            Player.Frames(1);
            Assert.Equal(0, CoinsManager.CoinsCount);
            Assert.Equal(0, StepManager.numSteps);

            Assert.True(Player.Tap("Close"));
            // Closing unloads the Shop scene and leaves the offer of extra steps in place.
            Assert.DoesNotContain("Shop", SceneManager.LoadedSceneNames);
            Assert.NotNull(GameObject.Find("BuyExtraStepsPanel"));
            Assert.Equal(errors, Engine.Errors.Count);
        }

        [Fact]
        public void ACatCardBoughtForGoldfishUnlocksTheCatToChoose()
        {
            SceneManager.LoadNow("SuperCatCatalog", LoadSceneMode.Single);
            Player.Frames(2);
            Assert.NotNull(GameObject.Find("Tutor"));
            Assert.Null(GameObject.Find("BuyCat"));

            // Pressing a card shows that cat's details but does not make it the current cat.
            Card(0).Press();
            Player.Frames(1);
            Assert.Equal("Frank", TextOf("CatName").text);
            Assert.Equal(SuperCatType.None, SuperCatSystem.instance.CurrentCatType);

            // Too few goldfish: the shop opens over the catalog and nothing is bought.
            Assert.True(Player.Tap("BuyCat"));
            Player.Frames(3);
            Assert.Contains("Shop", SceneManager.LoadedSceneNames);
            Assert.False(SuperCatSystem.instance.CatIsUnlocked(SuperCatType.Frank));
            Assert.True(Player.Tap("Close"));

            // With 500 goldfish the purchase goes through: 500 minus the card's price leaves 200,
            // so the price here is 300.
            CoinsManager.Add(500);
            Assert.True(Player.Tap("BuyCat"));
            Player.Frames(2);
            Assert.True(SuperCatSystem.instance.CatIsUnlocked(SuperCatType.Frank));
            Assert.Equal(200, CoinsManager.CoinsCount);
            Assert.Null(GameObject.Find("BuyCat"));

            Card(0).Press();
            Player.Frames(1);
            Assert.Equal(SuperCatType.Frank, SuperCatSystem.instance.CurrentCatType);
            // Only the chosen card shows its Chosen marker.
            Assert.True(Card(0).transform.Find("Chosen").gameObject.activeSelf);
            Assert.False(Card(1).transform.Find("Chosen").gameObject.activeSelf);

            // The card panel offers no choice for the chosen cat, and offers it again for another owned cat.
            SuperCatSystem.instance.ShowSuperCatCardInfoPanel(SuperCatType.Frank, null);
            Assert.False(Player.Tap("ChooseCat"));
            SuperCatSystem.instance.AddSuperCatCard(SuperCatType.Emma, 1, false);
            SuperCatSystem.instance.ShowSuperCatCardInfoPanel(SuperCatType.Emma, null);
            Assert.True(Player.Tap("ChooseCat"));
            Assert.Equal(SuperCatType.Emma, SuperCatSystem.instance.CurrentCatType);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TextsComeOutInRussianWhenTheSystemLanguageIsRussianAndTheSettingsSwitchThemToEnglish()
        {
            string before = Environment.GetEnvironmentVariable("UNITY_SYSTEM_LANGUAGE");
            // The language is taken from this variable; its old value is kept so the finally block
            // can restore it for the other tests even when an assertion fails.
            Environment.SetEnvironmentVariable("UNITY_SYSTEM_LANGUAGE", "Russian");
            try
            {
                SceneManager.LoadNow("SuperCatCatalog", LoadSceneMode.Single);
                Player.Frames(2);
                Card(0).Press();
                Player.Frames(1);

                Assert.Equal("Фрэнк", TextOf("CatName").text);
                Assert.Equal("Меняет еду на поле", TextOf("AbilityDescription").text);

                // The settings' language button switches the map's texts and those of the next scene.
                FlowTests.BootToMap();
                Assert.Equal("Полные", TextOf("LivesTimer").text);
                Assert.True(Player.Tap("SettingsButton"));
                // Tapping English in the settings changes the map's texts after two frames, and
                // the catalog loaded afterwards comes out in English as well.
                Assert.True(Player.Tap("LanguageEnglish"));
                Player.Frames(2);
                Assert.Equal("Full", TextOf("LivesTimer").text);
                SceneManager.LoadNow("SuperCatCatalog", LoadSceneMode.Single);
                Player.Frames(2);
                Card(0).Press();
                Player.Frames(1);
                Assert.Equal("Frank", TextOf("CatName").text);
                Assert.Empty(Engine.Errors);
            }
            finally
            {
                Environment.SetEnvironmentVariable("UNITY_SYSTEM_LANGUAGE", before);
            }
        }
    }
}
