using System;
using System.Collections.Generic;
using System.Linq;
using RenriLia.Data;
using RenriLia.Game;
using RenriLia.Game.LevelGeneration;
using RenriLia.Game.Marks;
using RenriLia.Host;
using RenriLia.Interface;
using RenriLia.ScoreSystem;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace RenriLia.Tests
{
    /// <summary>The level: opened as the map opens it, through LevelLoading, and played with swipes.</summary>
    [Collection("Engine")]
    public class LevelTests
    {
        public LevelTests()
        {
            TestWorld.FreshDevice();
            Player.Setup();
            UnityEngine.Random.InitState(7);
        }

        /// <summary>The column and row of the cell a mark stands on.</summary>
        static (int x, int y) CellOf(SimpleMark mark)
        {
            Table table = UnityEngine.Object.FindObjectOfType<Table>();
            int index = Enumerable.Range(0, table.Count).First(i => (table[i].transform.position - mark.thisTransform.position).sqrMagnitude < 0.01f);
            int[] rows = Configurations.GetLevelSettings(SerializeManager.levelIndex).rowsCount;
            int y = 0;
            while (index >= rows[y])
                index -= rows[y++];
            return (index, y);
        }

        static void Swipe(SimpleMark mark, Direction direction)
        {
            var cell = CellOf(mark);
            Assert.True(Player.Swipe(cell.x, cell.y, direction.ToString()));
        }

        static List<string> Board()
        {
            return Player.Show().Split('\n').SkipWhile(l => l.Trim() != "board").Skip(1).TakeWhile(l => !l.StartsWith("score")).ToList();
        }

        [Fact]
        public void LevelOneGeneratesWithNoReadyMatchAndAMoveToMake()
        {
            Level level = TestWorld.OpenLevel(1);

            Assert.Equal(64, level.markCollection.Count);
            Assert.False(level.CheckCombinations());
            Assert.True(level.combinationFinder.CheckPreCombinations(level.markCollection));
            Assert.All(Board(), row => Assert.DoesNotContain(".", row));
            Assert.Equal(30, StepManager.numSteps);
        }

        [Fact]
        public void ASwipeThatMakesALineScoresUsesAStepAndRefills()
        {
            Level level = TestWorld.OpenLevel(1);
            Direction direction = Direction.None;
            var move = level.GetPreCombination(ref direction, false);

            Swipe(move[2], direction);
            TestWorld.SettleLevel();

            Assert.True(level.scoreManager.GetScoreCount() > 0);
            Assert.Equal(29, StepManager.numSteps);
            Assert.All(Board(), row => Assert.DoesNotContain(".", row));
            Assert.False(level.CheckCombinations());
        }

        [Fact]
        public void ASwipeThatMakesNoLineSwapsBackAndUsesNoStep()
        {
            Level level = TestWorld.OpenLevel(1);
            List<string> before = Board();
            SimpleMark mark = null;
            Direction direction = Direction.None;
            foreach (SimpleMark candidate in level.markCollection.AllMarks())
            {
                SimpleMark other = candidate.neighbors.FromDirection(Direction.Right);
                if (other != null && other.type != candidate.type && !MakesLine(level, candidate, other))
                {
                    mark = candidate;
                    direction = Direction.Right;
                    break;
                }
            }

            Swipe(mark, direction);
            TestWorld.SettleLevel();

            Assert.Equal(before, Board());
            Assert.Equal(30, StepManager.numSteps);
            Assert.Equal(0, level.scoreManager.GetScoreCount());
        }

        /// <summary>Whether swapping the two marks' types would line three up.</summary>
        static bool MakesLine(Level level, SimpleMark a, SimpleMark b)
        {
            SimpleMarkType typeA = a.type, typeB = b.type;
            a.type = typeB;
            b.type = typeA;
            level.SetAllNeighbors();
            bool found = level.CheckCombinations();
            a.type = typeA;
            b.type = typeB;
            level.SetAllNeighbors();
            return found;
        }
    }
}
