using RenriLia.Data;
using RenriLia.Data.Promo;
using RenriLia.Game;
using UnityEngine;
using Xunit;

namespace RenriLia.Tests
{
    /// <summary>The first rules the jobs rest on: level data, promo contents and swipe directions.</summary>
    [Collection("Engine")]
    public class DataTests
    {
        [Fact]
        public void LevelSettingsComeFromLevelDefaultThroughResourcesAndJsonUtility()
        {
            var settings = Configurations.GetLevelSettings(0);

            Assert.Equal(8, settings.rowsCount.Length);
            Assert.Equal(60, settings.DefaultTime);
            Assert.Equal(5, settings.usingMarks.Length);
            Assert.Equal(-1, settings.tutorialIndex);
            var orders = settings.GetOrders();
            Assert.Equal(3, orders.Length);
            Assert.Equal(SimpleMarkType.Fish, settings.orderPairs[1].Type);
            Assert.Equal(settings.rowsCount, Configurations.GetLevelSettings(-1).rowsCount);
        }

        [Fact]
        public void PromoContentStringBecomesRewards()
        {
            var rewards = "100gf+10bb+3sc+bad".GetContentFromShortDescription();

            Assert.Equal(3, rewards.Count);
            Assert.Equal(RewardType.Goldfish, rewards[0].rewardType);
            Assert.Equal(100, rewards[0].count);
            Assert.Equal(RewardType.Bonus, rewards[1].rewardType);
            Assert.Equal(BonusRewardType.Bomb, rewards[1].bonusType);
            Assert.Equal(10, rewards[1].count);
            Assert.Equal((SuperCatType)3, rewards[2].superCatType);
            Assert.Equal(1, rewards[2].count);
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
            Assert.Equal(expected, DirectionMethods.Calculate(new Vector2(x0, y0), new Vector2(x1, y1), deadZone));
        }
    }
}
