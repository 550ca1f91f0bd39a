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

        /// <summary>
        /// Lays types out on the board, rows from the top: a digit is a mark type; '.' keeps a
        /// background of types 0 to 2 that lines nothing up (the mark at column x, row y gets (x + y) % 3).
        /// Extras are cleared.
        /// </summary>
        static void Lay(Level level, params string[] rows)
        {
            for (int y = 0; y < 8; y++)
                for (int x = 0; x < 8; x++)
                {
                    char c = y < rows.Length && x < rows[y].Length ? rows[y][x] : '.';
                    MarkAt(x, y).SetExtraType(ExtraMarkType.None);
                    MarkAt(x, y).ChangeType((SimpleMarkType)(c == '.' ? (x + y) % 3 : c - '0'), false, false);
                }
            level.SetAllNeighbors();
            Assert.False(level.CheckCombinations());
        }

        static SimpleMark MarkAt(int x, int y)
        {
            Table table = UnityEngine.Object.FindObjectOfType<Table>();
            return Physics2D.OverlapPoint(table[y * 8 + x].transform.position, LayerMasks.markLayer).GetComponent<SimpleMark>();
        }

        /// <summary>The cells whose marks die in the first round of deletion after the swipe.</summary>
        static HashSet<(int x, int y)> FirstRoundAfter(SimpleMark mark, Direction direction)
        {
            var dying = new HashSet<(int x, int y)>();
            Swipe(mark, direction);
            Assert.True(Engine.RunUntil(() => Level.level.markCollection.AllMarks().GetSimpleMarks().Any(m => m.isDying), 200));
            while (Level.level.markCollection.AllMarks().GetSimpleMarks().Any(m => m.isDying))
            {
                foreach (SimpleMark m in Level.level.markCollection.AllMarks())
                    if (m.isDying && m.thisTransform.position.x < 100f)
                        dying.Add(CellOf(m));
                Player.Frames(1);
            }
            TestWorld.SettleLevel();
            return dying;
        }

        static IEnumerable<SimpleMark> Extras(Level level, ExtraMarkType extra)
        {
            return level.markCollection.AllMarks().GetSimpleMarks().Where(m => m.extraType == extra);
        }

        [Fact]
        public void ALineOfFourMakesAnExploderThatClearsItsColumn()
        {
            Level level = TestWorld.OpenLevel(1);
            Lay(level, "33.3", "..3");
            FirstRoundAfter(MarkAt(2, 1), Direction.Up);
            Assert.Equal(SimpleMarkType.Raspberry, Assert.Single(Extras(level, ExtraMarkType.VerticalExploder)).type);

            Lay(level, "33", "..3");
            MarkAt(0, 0).SetExtraType(ExtraMarkType.VerticalExploder);
            var cleared = FirstRoundAfter(MarkAt(2, 1), Direction.Up);

            var column = Enumerable.Range(0, 8).Select(y => (0, y));
            Assert.Equal(column.Concat(new[] { (1, 0), (2, 0) }).OrderBy(c => c), cleared.OrderBy(c => c));
        }

        [Fact]
        public void ALineOfFiveMakesTheAngelThatClearsEveryMarkOfTheTypeItIsSwappedWith()
        {
            Level level = TestWorld.OpenLevel(1);
            Lay(level, "33.33", "..3");
            FirstRoundAfter(MarkAt(2, 1), Direction.Up);
            Assert.Single(Extras(level, ExtraMarkType.RenriLia));

            Lay(level, "34");
            MarkAt(0, 0).SetExtraType(ExtraMarkType.RenriLia);
            var fours = level.markCollection.AllMarksOfType(SimpleMarkType.Meat).Cast<SimpleMark>().Select(CellOf).ToList();
            var cleared = FirstRoundAfter(MarkAt(0, 0), Direction.Right);

            Assert.Equal(fours.Concat(new[] { (0, 0) }).OrderBy(c => c), cleared.OrderBy(c => c));
        }

        [Fact]
        public void ASquareMakesABombThatClearsTheCellsAroundIt()
        {
            Level level = TestWorld.OpenLevel(1);
            Lay(level, "33", "3.3");
            FirstRoundAfter(MarkAt(2, 1), Direction.Left);
            Assert.Single(Extras(level, ExtraMarkType.Bomb));

            Lay(level, "", "", ".33", "...3");
            MarkAt(2, 2).SetExtraType(ExtraMarkType.Bomb);
            var cleared = FirstRoundAfter(MarkAt(3, 3), Direction.Up);

            var around = from x in Enumerable.Range(1, 3) from y in Enumerable.Range(1, 3) select (x, y);
            Assert.Equal(around.OrderBy(c => c), cleared.OrderBy(c => c));
        }
    }
}
