/*
 * Opens levels 1 and 2 while keeping their interactive tutorial and checks that the board ignores
 * swipes until OK is tapped, then that one move spends a step and hides the panel.
 */
using RenriLia.Game;
using RenriLia.Game.LevelGeneration;
using RenriLia.Host;
using RenriLia.ScoreSystem;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace RenriLia.Tests
{
    /// <summary>The interactive tutorial of the first levels.</summary>
    [Collection("Engine")]
    public class TutorialTests
    {
        public TutorialTests()
        {
            TestWorld.FreshDevice();
            Player.Setup();
            // A fixed seed makes the generated boards, and so the moves found on them, the same on
            // each run.
            UnityEngine.Random.InitState(7);
        }

        static string StepText()
        {
            return GameObject.Find("StepText").GetComponent<Text>().text;
        }

        [Fact]
        public void TheInteractiveTutorialOfLevelsOneAndTwoWaitsForOkThenForAMove()
        {
            Level level = TestWorld.OpenLevel(1, true);
            GameObject panel = GameObject.Find("InteractiveTutorialPanel");
            Assert.True(panel.activeSelf);
            Assert.StartsWith("The visitors wait for food.", StepText());
            int steps = StepManager.numSteps;
            Direction direction = Direction.None;
            // A swipe before OK must not spend a step: after 50 frames the step count is
            // unchanged.
            TestWorld.Swipe(level.GetPreCombination(ref direction, false)[2], direction);
            Player.Frames(50);
            Assert.Equal(steps, StepManager.numSteps);

            Assert.True(Player.Tap("TutorialOk"));
            Assert.Null(GameObject.Find("TutorialOk"));
            Assert.Equal("Swipe a food to a neighbouring cell to line up three.", StepText());
            MapTests.MakeAMove(level);
            Assert.Equal(steps - 1, StepManager.numSteps);
            Assert.False(panel.activeSelf);

            // The panel object found on level 1 is checked again, so level 2 reuses it and shows
            // it again with its own first text.
            level = TestWorld.OpenLevel(2, true);
            Assert.True(panel.activeSelf);
            Assert.StartsWith("Every move takes a step.", StepText());
            Assert.True(Player.Tap("TutorialOk"));
            MapTests.MakeAMove(level);
            Assert.False(panel.activeSelf);
        }
    }
}
