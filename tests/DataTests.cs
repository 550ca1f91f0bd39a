/*
 * Checks small rules directly: the promo short-content parser, the swipe direction from two points
 * and a dead zone, CSV column reading under a comma-decimal culture, and when bonuses unlock
 * against the saved progress file.
 */
using RenriLia.Data;
using RenriLia.Data.Promo;
using RenriLia.Game;
using RenriLia.Miscellaneous;
using UnityEngine;
using Xunit;

namespace RenriLia.Tests
{
    /// <summary>The first rules the jobs rest on: promo contents, swipe directions and the level at which bonuses open.</summary>
    [Collection("Engine")]
    public class DataTests
    {
        [Fact]
        public void PromoContentStringBecomesRewards()
        {
            // Parts are joined by a plus sign, and the unknown part bad yields no reward, so three
            // parts give two rewards.
            var rewards = "100gf+3sc+bad".GetContentFromShortDescription();

            Assert.Equal(2, rewards.Count);
            Assert.Equal(RewardType.Goldfish, rewards[0].rewardType);
            Assert.Equal(100, rewards[0].count);
            // A number with the sc suffix becomes the super cat type, and that reward's count is
            // 1.
            Assert.Equal((SuperCatType)3, rewards[1].superCatType);
            Assert.Equal(1, rewards[1].count);
            // An empty description has no example image and gives -1.
            Assert.Equal(-1, "".GetExampleImageIndex());
        }

        [Theory]
        [InlineData(0f, 0f, 1f, 0f, 0f, Direction.Right)]
        [InlineData(0f, 0f, -1f, 0.5f, 0f, Direction.Left)]
        [InlineData(0f, 0f, 0.5f, 2f, 0f, Direction.Up)]
        [InlineData(0f, 0f, 0.2f, -2f, 0f, Direction.Down)]
        [InlineData(0f, 0f, 1f, 1f, 0f, Direction.Right)]
        [InlineData(0f, 0f, 1f, 0.5f, 1.5f, Direction.None)]
        public void SwipeDirectionIsTheDominantAxisOutsideTheDeadZone(float x0, float y0, float x1, float y1, float deadZone, Direction expected)
        {
            // Among the rows, equal x and y (1, 1) give Right, so a tie favours the horizontal
            // axis, and a move of (1, 0.5) inside a dead zone of 1.5 gives None.
            Assert.Equal(expected, DirectionMethods.Calculate(new Vector2(x0, y0), new Vector2(x1, y1), deadZone));
        }

        [Fact]
        public void CsvColumnKeepsItsPlaceAndItsDotDecimalsOnAnyLocale()
        {
            var csv = new TextAsset("id;note;value\n1;;0.5\n2;x;1.25");
            var culture = System.Globalization.CultureInfo.CurrentCulture;
            // ru-RU writes decimals with a comma, so reading 0.5 as a half shows that the parser
            // ignores the current culture; the empty note column must not shift the value column.
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("ru-RU");
            try
            {
                Assert.Equal(new[] { 0.5f, 1.25f }, CSVParser.ReadFloatList("value", csv, "\n", ";"));
            }
            finally
            {
                // The culture is restored in finally so later tests in the collection run with the
                // old one.
                System.Globalization.CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void FeatureOpensExactlyAtItsLevel()
        {
            TestWorld.FreshDevice();
            // The static instance is cleared before the new component is added, so no earlier
            // instance remains.
            FeatureManager.instance = null;
            var settings = ScriptableObject.CreateInstance<FeauturesSettings>();
            settings.levelIdBonusesOpened = 3;
            var features = new GameObject("FeatureManager").AddComponent<FeatureManager>();
            // The private settings field is set through TestWorld.SetField, with bonuses opening
            // at level 3.
            TestWorld.SetField(features, "settings", settings);

            // An empty progress file, as a crash while saving leaves, reads as a fresh one.
            System.IO.File.WriteAllText(Application.persistentDataPath + "/ProgressFile.json", "");
            Assert.False(features.BonusesAreOpened());
            // new int[1] holds a single 0, so bonuses stay closed.
            new RenriLia.Data.Serializable.ProgressFile(new int[1], 1, 2).SaveToJSON();
            Assert.False(features.BonusesAreOpened());

            var progress = Configurations.GetProgressFile();
            progress.AddOpened(new[] { 3 });
            progress.SaveToJSON();
            // Opening level 3 itself is what flips the answer.
            Assert.True(features.BonusesAreOpened());
        }
    }
}
