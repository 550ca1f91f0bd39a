/*
 * Plays single board mechanics from levels 3 to 12 by rewriting mark types and swiping, then
 * checks the board, step count, score, timer or visitor orders. Each test opens a level through
 * TestWorld.OpenLevel after the constructor seeds UnityEngine.Random with 11, so refills repeat
 * between runs. Marks and sub-marks are found by a physics point query at a cell's position.
 * Arrange rewrites types so that one chosen swipe completes a line of three with no line ready
 * before it. Swipe then waits for the board to settle and for input to return.
 */
using System;
using System.Linq;
using RenriLia.Data;
using RenriLia.Game;
using RenriLia.Game.Cats;
using RenriLia.Game.LevelGeneration;
using RenriLia.Game.Marks;
using RenriLia.Game.TimeMode;
using RenriLia.Host;
using RenriLia.InputSystem;
using RenriLia.ScoreSystem;
using UnityEngine;
using Xunit;

namespace RenriLia.Tests
{
    /// <summary>The board mechanics of levels 3 to 12, each played through swipes on an 8x8 board (cell = row * 8 + column).</summary>
    [Collection("Engine")]
    public class LevelMechanicsTests
    {
        /// <summary>
        /// These are the five plain types that Arrange and the boss test pick from.
        /// </summary>
        static readonly SimpleMarkType[] Types = { SimpleMarkType.Brocolli, SimpleMarkType.Cheese, SimpleMarkType.Fish, SimpleMarkType.Raspberry, SimpleMarkType.Meat };

        public LevelMechanicsTests()
        {
            TestWorld.FreshDevice();
            Player.Setup();
            // A fixed seed makes the refills after each match repeat from run to run, which the
            // position-based assertions rely on.
            UnityEngine.Random.InitState(11);
        }

        static Vector3 Cell(int cell)
        {
            // Gives the position of the cell's object in the level's Table, indexed by row * 8 +
            // column.
            return UnityEngine.Object.FindObjectOfType<Table>()[cell].transform.position;
        }

        /// <summary>The mark standing on a cell.</summary>
        static SimpleMark At(int cell)
        {
            // Asks which collider on the mark layer covers the cell's position; an empty cell
            // gives null.
            Collider2D found = Physics2D.OverlapPoint(Cell(cell), LayerMasks.markLayer);
            return found == null ? null : found.GetComponent<SimpleMark>();
        }

        static SubMark SubAt(int cell)
        {
            // Runs the same query on the sub-mark layer, for what lies under a mark, such as
            // yogurt or honey.
            Collider2D found = Physics2D.OverlapPoint(Cell(cell), LayerMasks.subMarkLayer);
            return found == null ? null : found.GetComponent<SubMark>();
        }

        static void Swipe(int cell, Direction direction)
        {
            // Player.Swipe takes column then row, so cell 35 becomes column 3, row 4.
            Assert.True(Player.Swipe(cell % 8, cell / 8, direction.ToString()));
            TestWorld.SettleLevel();
            // the board can give input back while the swipe's own clearing still runs
            Assert.True(Engine.RunUntil(() => !SwipeControl.isProcessing, 3000));
            // A second settle after input returns catches board work that started after the first
            // one.
            TestWorld.SettleLevel();
        }

        /// <summary>
        /// Gives the line's marks and the mover one type and the gap another, with no line on the board yet,
        /// so that swiping the mover into the gap lines three up.
        /// </summary>
        static void Arrange(Level level, int[] line, int mover, int gap, SimpleMarkType? type = null)
        {
            // Without a given type, every plain type is tried in turn for the line.
            foreach (SimpleMarkType t in type.HasValue ? new[] { type.Value } : Types)
            {
                foreach (SimpleMarkType other in Types.Where(u => u != t))
                {
                    // The line's cells other than the gap, plus the mover, take type t; cells
                    // already of type t are left alone.
                    foreach (int cell in line.Where(c => c != gap).Append(mover).Where(c => At(c).type != t))
                        At(cell).ChangeType(t, false, false);
                    // The gap takes a different type so the line is not complete before the swipe.
                    At(gap).ChangeType(other, false, false);
                    level.SetAllNeighbors();
                    // Neighbours are rebuilt before this check; if any line stands ready, the next
                    // pair is tried. For example, with line {3, 11, 19}, mover 18 and gap 19,
                    // cells 3, 11 and 18 take t, and swiping 18 right fills the top three rows of
                    // column 3.
                    if (!level.CheckCombinations())
                        return;
                }
            }
            // This is reached only when every type pair leaves some line ready, so the test stops
            // instead of swiping on a board that already matches.
            throw new InvalidOperationException("no arrangement without a ready line");
        }

        static void MatchBySwipe(Level level, int[] line, int mover, Direction direction, SimpleMarkType? type = null)
        {
            // The gap is the one line cell next to the mover, 1 apart in a row or 8 apart in a
            // column; Single throws when there is none or more than one.
            int gap = line.Single(c => Math.Abs(c - mover) == 1 || Math.Abs(c - mover) == 8);
            Arrange(level, line, mover, gap, type);
            Swipe(mover, direction);
        }

        [Fact]
        public void IceBreaksWhenAMarkLandsOnItFromHigh()
        {
            Level level = TestWorld.OpenLevel(3);
            // Cell 27 is column 3, row 3, just below the line cleared above it.
            SimpleMark iced = At(27);
            Assert.True(iced.isBreakable);

            MatchBySwipe(level, new[] { 3, 11, 19 }, 18, Direction.Right);

            Assert.False(iced.isBreakable);
        }

        [Fact]
        public void AChainedMarkCannotBeSwappedAndALineThroughItOnlyBreaksTheChain()
        {
            Level level = TestWorld.OpenLevel(3);
            SimpleMark chained = At(35);

            // A swipe of the chained mark is refused: the same mark stays and the step count is
            // still 30.
            Swipe(35, Direction.Left);
            Assert.Same(chained, At(35));
            Assert.Equal(30, StepManager.numSteps);

            // Mover 26 drops into 34, completing cells 33 to 35 of row 4 in fish, through the
            // chained mark.
            MatchBySwipe(level, new[] { 33, 34, 35 }, 26, Direction.Down, SimpleMarkType.Fish);
            Assert.Same(chained, At(35));
            Assert.False(chained.isChained);
            Assert.Equal(SimpleMarkType.Fish, chained.type);
            // The chain on 36 beside the line is untouched, so only the chain inside the line
            // broke.
            Assert.True(At(36).isChained);
        }

        [Fact]
        public void AChainBreaksWithItsEffectSwitchedOff()
        {
            MarkEffectSetting effect = Resources.Load<MarkEffectsSettings>("Settings/MarkEffectsSettings").settings.Single(s => s.type == MarkEffectType.ChainDestroy);
            // The loaded settings object is changed directly, so the flag is restored in finally
            // for the tests that follow.
            effect.enabled = false;
            try
            {
                Level level = TestWorld.OpenLevel(3);
                MatchBySwipe(level, new[] { 33, 34, 35 }, 26, Direction.Down, SimpleMarkType.Fish);
                Assert.False(At(35).isChained);
            }
            finally
            {
                effect.enabled = true;
            }
        }

        [Fact]
        public void ABoxTakesTwoHitsAndALightBoxOne()
        {
            Level level = TestWorld.OpenLevel(4);
            SimpleMark box = At(58);

            MatchBySwipe(level, new[] { 50, 51, 52 }, 44, Direction.Down);
            Assert.Same(box, At(58));
            // One hit leaves the same box with one life, and no LightBox appears on the board.
            Assert.Equal(1, box.lifes);
            Assert.False(level.markCollection.HasType(SimpleMarkType.LightBox));

            MatchBySwipe(level, new[] { 50, 51, 52 }, 44, Direction.Down);
            Assert.False(level.markCollection.HasType(SimpleMarkType.Box));
        }

        [Fact]
        public void FodderFillsOverThreeHitsAndThenFeedsItsCat()
        {
            Level level = TestWorld.OpenLevel(4);
            SimpleMark fodder = At(60);
            // Exactly one visitor order holds Fodder; Single throws otherwise.
            Order order = UnityEngine.Object.FindObjectsOfType<Visitor>().Select(v => v.order).Single(o => o.Contains(SimpleMarkType.Fodder));

            MatchBySwipe(level, new[] { 51, 52, 53 }, 45, Direction.Down);
            Assert.Same(fodder, At(60));
            Assert.False(order.isCompleted());

            // cascades may hit it too, so at most two more lines beside it fill it
            for (int i = 0; i < 2 && !order.isCompleted(); i++)
                MatchBySwipe(level, new[] { 51, 52, 53 }, 45, Direction.Down);
            Assert.Same(fodder, At(60));
            // After the order is filled, the fodder is still the same object and the same type.
            Assert.Equal(SimpleMarkType.Fodder, fodder.type);
            Assert.True(order.isCompleted());
        }

        [Fact]
        public void ABubbleFloatsUpIntoFreedCellsAndPopsAtTheTop()
        {
            Level level = TestWorld.OpenLevel(6);
            // The bubble starts at column 3, row 3.
            Assert.True(At(27).isBubbled);

            MatchBySwipe(level, new[] { 3, 11, 19 }, 18, Direction.Right);

            Assert.Empty(level.markCollection.MarksWhichList(m => m.isBubbled));
        }

        [Fact]
        public void MarksSlideInUnderAStillBubble()
        {
            Level level = TestWorld.OpenLevel(6);
            SimpleMark bubble = At(27);

            // The line lies below the bubble, at cells 35, 43 and 51 in column 3, and mover 50
            // enters 51 from the left.
            MatchBySwipe(level, new[] { 35, 43, 51 }, 50, Direction.Right);

            Assert.Same(bubble, At(27));
            // The freed cells under the bubble fill again while the bubble keeps its place.
            Assert.All(new[] { 35, 43, 51 }, c => Assert.NotNull(At(c)));
        }

        [Fact]
        public void YogurtLeavesItsAreaWaffleGoesAndHoneySpreads()
        {
            Level level = TestWorld.OpenLevel(7);

            // Cells 26 to 28 of row 3 are matched as Yogurt, with mover 20 dropping into 28.
            MatchBySwipe(level, new[] { 26, 27, 28 }, 20, Direction.Down, SimpleMarkType.Yogurt);
            Assert.All(new[] { 26, 27, 28 }, c => Assert.Equal(SimpleMarkType.Yogurt, SubAt(c).type));

            MatchBySwipe(level, new[] { 44, 45, 46 }, 38, Direction.Down);
            // The sub-marks at 44 and 45 are gone after the line in row 5; cell 46 is not checked.
            Assert.Null(SubAt(44));
            Assert.Null(SubAt(45));

            // Mover 61 rises into 53, lining up cells 51 to 53 of row 6.
            MatchBySwipe(level, new[] { 51, 52, 53 }, 61, Direction.Up);
            Assert.All(new[] { 51, 52, 53 }, c => Assert.Equal(SimpleMarkType.Honey, SubAt(c).type));
        }

        [Fact]
        public void AWallBlocksASwap()
        {
            Level level = TestWorld.OpenLevel(8);
            // The line is 19, 27, 35 in column 3, with 28 as mover and 27 as gap, so swiping 28
            // left would complete it.
            Arrange(level, new[] { 19, 27, 35 }, 28, 27);
            SimpleMark left = At(27), right = At(28);

            Swipe(28, Direction.Left);

            Assert.Same(left, At(27));
            Assert.Same(right, At(28));
            // Neither mark moved and the step count stays at 30, so the swap was refused.
            Assert.Equal(30, StepManager.numSteps);
        }

        [Fact]
        public void APortalPassesAMarkToTheOtherSide()
        {
            Level level = TestWorld.OpenLevel(9);
            // The line is 16, 24, 32 in column 0; mover 31 sits at column 7 of row 3, the same row
            // as gap 24, with the board edge on its right.
            Arrange(level, new[] { 16, 24, 32 }, 31, 24);

            Swipe(31, Direction.Right);

            // One step spent and a positive score show that the swap happened and matched.
            Assert.Equal(29, StepManager.numSteps);
            Assert.True(level.scoreManager.GetScoreCount() > 0);
        }

        [Fact]
        public void PlatformsCarryTheirMarksOneCellAfterAMove()
        {
            Level level = TestWorld.OpenLevel(10);
            // The ring runs 27, 28, 36, 35 over columns 3 and 4 of rows 3 and 4, taken clockwise.
            SimpleMark[] ring = new[] { 27, 28, 36, 35 }.Select(At).ToArray();
            // types the level never spawns, set across the ring, so that turning it lines nothing up
            ring[0].ChangeType(SimpleMarkType.Milk, false, false);
            ring[2].ChangeType(SimpleMarkType.Milk, false, false);
            ring[1].ChangeType(SimpleMarkType.Mushroom, false, false);
            ring[3].ChangeType(SimpleMarkType.Mushroom, false, false);

            // The match is far from the ring, in row 0, so only the move itself turns the ring.
            MatchBySwipe(level, new[] { 0, 1, 2 }, 10, Direction.Up);

            // Each mark moved one place along the ring: the mark from 35 is now at 27, 27's at 28,
            // 28's at 36 and 36's at 35.
            Assert.Equal(new[] { ring[3], ring[0], ring[1], ring[2] }, new[] { 27, 28, 36, 35 }.Select(At).ToArray());
        }

        [Fact]
        public void ALineBesideATimeMarkAddsSeconds()
        {
            // a draw of refills that leaves the level running after the swipe
            UnityEngine.Random.InitState(12);
            Level level = TestWorld.OpenLevel(11);
            TimeModeManager timer = UnityEngine.Object.FindObjectOfType<TimeModeManager>();
            // This is read before the swipe, and the check below subtracts the game time that
            // passes.
            double before = timer.Time.TotalSeconds;
            float start = Time.time;

            MatchBySwipe(level, new[] { 35, 36, 37 }, 29, Direction.Down);

            Assert.False(level.markCollection.HasType(SimpleMarkType.TimeMark));
            // For example, with 60 s before and 2 s elapsed, the timer must exceed 62 s, so the
            // line added more than 4 s beyond the countdown.
            Assert.True(timer.Time.TotalSeconds > before - (Time.time - start) + 4);
        }

        [Fact]
        public void TheBossTakesEveryTypeOfItsOrderOffItsFirst()
        {
            Level level = TestWorld.OpenLevel(11);
            Order order = UnityEngine.Object.FindObjectsOfType<Visitor>().Single(v => v.order != null).order;
            Assert.True(order.isBoss);
            // Plain marks in diagonal stripes of three other types line nothing up around the cheese.
            foreach (SimpleMark mark in level.markCollection.AllMarks().GetSimpleMarks().Where(m => Types.Contains(m.type)))
                mark.ChangeType(new[] { SimpleMarkType.Brocolli, SimpleMarkType.Fish, SimpleMarkType.Raspberry }[(TestWorld.CellOf(mark).x + TestWorld.CellOf(mark).y) % 3], false, false);

            // Mover 2 drops into 10, completing cells 8 to 10 of row 1 in Cheese, the plain type
            // left out of the stripes.
            MatchBySwipe(level, new[] { 8, 9, 10 }, 2, Direction.Down, SimpleMarkType.Cheese);

            // The boss's first value is 17 or less afterwards, while cheese stays in its order.
            Assert.True(order.GetFirstValue() <= 17);
            Assert.True(order.Contains(SimpleMarkType.Cheese));
        }

        [Fact]
        public void CakesGrowTogetherAndTheBirthdayCatTakesTheFullCakeAndCountsOnlyIt()
        {
            Level level = TestWorld.OpenLevel(12);
            BirthdayVisitor birthday = UnityEngine.Object.FindObjectOfType<BirthdayVisitor>();
            Order order = birthday.order;
            MatchBySwipe(level, new[] { 0, 1, 2 }, 10, Direction.Up, SimpleMarkType.Brocolli);
            // The birthday counter shows 1 after a broccoli line.
            Assert.Equal("1", birthday.orderCounterText.text);

            Swipe(56, Direction.Right);
            // Swiping 56 into 57 grows the cake at 57 to level 2 and leaves no cake at 56.
            Assert.Equal(2, At(57).growingLevel);
            Assert.NotEqual(SimpleMarkType.Cake, At(56).type);

            Swipe(57, Direction.Right);
            Swipe(58, Direction.Right);
            // Two more swipes carry it to 59 at level 4, by which point the birthday order holds a
            // Cake.
            Assert.Equal(4, At(59).growingLevel);
            Assert.True(order.Contains(SimpleMarkType.Cake));

            // Column 3, row 7 is cell 59; Player.Swipe is called directly, and the test waits for
            // the bar to complete rather than for input to return.
            Assert.True(Player.Swipe(3, 7, "Right"));
            Assert.True(Engine.RunUntil(() => level.bar.isCompleted, 3000));
            Assert.False(level.markCollection.HasType(SimpleMarkType.Cake));
            Assert.False(order.Contains(SimpleMarkType.Cake));
            // With the cake taken and no longer in the order, the counter reads 0 even though the
            // broccoli line had raised it to 1.
            Assert.Equal("0", birthday.orderCounterText.text);
        }
    }
}
