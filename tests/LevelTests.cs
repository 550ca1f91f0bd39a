/*
 * Tests a match-three level inside the engine harness. Each test opens a level through TestWorld,
 * drives it with swipes, touches and taps through Player, then checks the board, steps, score,
 * orders and panels. The helpers build on each other. Lay paints mark types onto the 8x8 grid and
 * finds each mark with MarkAt, which reads the mark lying over a table cell. FirstRoundAfter feeds
 * one input and collects the cells of dying marks until deletion stops. MakesLine tries a swap in
 * place and then undoes it. The tests share static game state, and the "Engine" collection makes
 * xUnit run them one after another, never in parallel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RenriLia.Data;
using RenriLia.Data.Serializable;
using RenriLia.Debug;
using RenriLia.Game;
using RenriLia.Game.Bonuses;
using RenriLia.Game.Cats;
using RenriLia.Game.Levels;
using RenriLia.Services;
using RenriLia.Game.LevelGeneration;
using RenriLia.Game.Marks;
using RenriLia.Game.TimeMode;
using RenriLia.Host;
using RenriLia.InputSystem;
using RenriLia.Interface;
using RenriLia.Miscellaneous.SuperCats;
using RenriLia.ScoreSystem;
using UnityEngine;
using UnityEngine.EventSystems;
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
            // Every test starts from a fresh device and player. The fixed seed 7 makes level 1
            // generate the same board on every run, and the tests that search that board for a
            // move or a dead swap depend on this.
            TestWorld.FreshDevice();
            Player.Setup();
            UnityEngine.Random.InitState(7);
        }

        /// <summary>A finger that touches a mark and lifts without moving.</summary>
        static void TouchCell(SimpleMark mark)
        {
            // Player.Touch takes the cell's grid coordinates and returns whether the touch landed.
            // A touch that misses fails the test at this point, not at a later assert.
            var cell = TestWorld.CellOf(mark);
            Assert.True(Player.Touch(cell.x, cell.y));
        }

        static List<string> Board()
        {
            // Reads the text dump from Player.Show. It skips to the line reading "board", then
            // takes each row up to the line starting with "score". The tests treat a '.' in a row
            // as an empty cell, so checking that no row contains one shows the board has refilled.
            return Player.Show().Split('\n').SkipWhile(l => l.Trim() != "board").Skip(1).TakeWhile(l => !l.StartsWith("score")).ToList();
        }

        [Fact]
        public void LevelOneGeneratesWithNoReadyMatchAndAMoveToMake()
        {
            Level level = TestWorld.OpenLevel(1);

            // 64 marks fill the 8x8 grid.
            Assert.Equal(64, level.markCollection.Count);
            Assert.False(level.CheckCombinations());
            // The board must have no line ready-made, yet it must have at least one swap that
            // makes a line, so a new level is playable from its first move.
            Assert.True(level.combinationFinder.CheckPreCombinations(level.markCollection));
            Assert.All(Board(), row => Assert.DoesNotContain(".", row));
            Assert.Equal(30, StepManager.numSteps);
            // Cell index 32 is row 4, column 0 under the row-major y * 8 + x indexing that MarkAt
            // uses. Its height must match the stored table center to 3 decimal places.
            Assert.Equal(UnityEngine.Object.FindObjectOfType<Table>()[4 * 8].transform.position.y, DataManager.instance.tableCenterPosition.y, 3);
        }

        [Fact]
        public void ASwipeThatMakesALineScoresUsesAStepAndRefills()
        {
            Level level = TestWorld.OpenLevel(1);
            Direction direction = Direction.None;
            // GetPreCombination returns the marks of one possible move and fills in the swipe
            // direction. The test swipes the third of them, the same choice MapTests.SwipeALine
            // makes.
            var move = level.GetPreCombination(ref direction, false);

            TestWorld.Swipe(move[2], direction);
            TestWorld.SettleLevel();

            Assert.True(level.scoreManager.GetScoreCount() > 0);
            // One successful move costs one step, so 30 becomes 29.
            Assert.Equal(29, StepManager.numSteps);
            Assert.All(Board(), row => Assert.DoesNotContain(".", row));
            // After settling, the cascade is over and no line is left waiting.
            Assert.False(level.CheckCombinations());
        }

        [Fact]
        public void ASwipeThatMakesNoLineSwapsBackAndUsesNoStep()
        {
            Level level = TestWorld.OpenLevel(1);
            List<string> before = Board();
            SimpleMark mark = null;
            Direction direction = Direction.None;
            // Looks for a mark whose right-hand neighbour has another type and whose swap lines
            // nothing up. MakesLine tests each candidate without changing the board.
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

            TestWorld.Swipe(mark, direction);
            TestWorld.SettleLevel();

            // An identical board shows the swap was played and then undone.
            Assert.Equal(before, Board());
            Assert.Equal(30, StepManager.numSteps);
            Assert.Equal(0, level.scoreManager.GetScoreCount());
        }

        /// <summary>Whether swapping the two marks' types would line three up.</summary>
        static bool MakesLine(Level level, SimpleMark a, SimpleMark b)
        {
            // Swaps the two types in place and checks for a line, then puts both types back. The
            // board the caller sees is therefore unchanged.
            SimpleMarkType typeA = a.type, typeB = b.type;
            a.type = typeB;
            b.type = typeA;
            // Neighbour links are rebuilt after each type change, both before the check and after
            // the restore, so CheckCombinations and later code see links that match the types
            // actually on the board.
            level.SetAllNeighbors();
            bool found = level.CheckCombinations();
            a.type = typeA;
            b.type = typeB;
            level.SetAllNeighbors();
            return found;
        }

        /// <summary>
        /// Lays types out on the board, rows from the top: a digit is a mark type; '.' keeps a
        /// background of types 1 to 3 that lines nothing up (the mark at column x, row y gets 1 + (x + y) % 3).
        /// Extras are cleared.
        /// </summary>
        static void Lay(Level level, params string[] rows)
        {
            // Covers all 64 cells. A missing row, or a row shorter than 8, falls back to '.'. For
            // example, the row "44.4" at y 0 lays 4, 4, then 1 + (2 + 0) % 3 = 3, then 4, and the
            // background from there on.
            for (int y = 0; y < 8; y++)
                for (int x = 0; x < 8; x++)
                {
                    // Missing rows and the ends of short rows count as '.'.
                    char c = y < rows.Length && x < rows[y].Length ? rows[y][x] : '.';
                    // Clearing extras first means an exploder, bomb or angel made by an earlier
                    // round in the same test does not carry over into the new layout.
                    MarkAt(x, y).SetExtraType(ExtraMarkType.None);
                    // c - '0' turns a digit into the enum value. Along a row or a column, (x + y)
                    // % 3 never repeats between neighbouring cells, so the background never puts
                    // three of a kind in a line.
                    MarkAt(x, y).ChangeType((SimpleMarkType)(c == '.' ? 1 + (x + y) % 3 : c - '0'), false, false);
                }
            level.SetAllNeighbors();
            // Fails here if the laid digits happen to line up with the background or with each
            // other. Without this check, a mistyped layout would fire before the swipe.
            Assert.False(level.CheckCombinations());
        }

        static SimpleMark MarkAt(int x, int y)
        {
            // The table is indexed row-major, y * 8 + x. The mark is whichever collider on the
            // mark layer lies over the cell's position, so it reflects the board as it physically
            // stands at that moment.
            Table table = UnityEngine.Object.FindObjectOfType<Table>();
            return Physics2D.OverlapPoint(table[y * 8 + x].transform.position, LayerMasks.markLayer).GetComponent<SimpleMark>();
        }

        /// <summary>The cells whose marks die in the first round of deletion after the swipe.</summary>
        static HashSet<(int x, int y)> FirstRoundAfter(SimpleMark mark, Direction direction)
        {
            return FirstRoundAfter(() => TestWorld.Swipe(mark, direction));
        }

        /// <summary>The cells whose marks die in the first round of deletion after the finger's input.</summary>
        static HashSet<(int x, int y)> FirstRoundAfter(Action input)
        {
            // Runs the engine for up to 200 frames until some mark starts dying, and fails if none
            // does. It then records, frame by frame, the cells of dying marks that have x under
            // 100, until no mark is dying.
            var dying = new HashSet<(int x, int y)>();
            input();
            Assert.True(Engine.RunUntil(() => Level.level.markCollection.AllMarks().GetSimpleMarks().Any(m => m.isDying), 200));
            // Gathering cells on every frame while any mark is dying puts the whole round into one
            // set. That includes cells set off by an exploder or bomb in that round. The HashSet
            // drops repeats across frames.
            while (Level.level.markCollection.AllMarks().GetSimpleMarks().Any(m => m.isDying))
            {
                foreach (SimpleMark m in Level.level.markCollection.AllMarks())
                    if (m.isDying && m.thisTransform.position.x < 100f)
                        dying.Add(TestWorld.CellOf(m));
                Player.Frames(1);
            }
            // Settling here lets the next Lay or assertion start from a board at rest.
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
            // The first row lays 4 4 3 4. Swiping the 4 at (2,1) up swaps it with the 3, which
            // makes a line of four 4s. The exploder is expected to carry Meat, the type laid as 4.
            Lay(level, "44.4", "..4");
            FirstRoundAfter(MarkAt(2, 1), Direction.Up);
            Assert.Equal(SimpleMarkType.Meat, Assert.Single(Extras(level, ExtraMarkType.VerticalExploder)).type);

            // Lay clears the earlier exploder. Swiping (2,1) up now lines up three 4s at (0,0)
            // through (2,0). Because (0,0) holds a vertical exploder, all 8 cells of column 0 die
            // along with (1,0) and (2,0), for 10 cells in all.
            Lay(level, "44", "..4");
            MarkAt(0, 0).SetExtraType(ExtraMarkType.VerticalExploder);
            var cleared = FirstRoundAfter(MarkAt(2, 1), Direction.Up);

            var column = Enumerable.Range(0, 8).Select(y => (0, y));
            Assert.Equal(column.Concat(new[] { (1, 0), (2, 0) }).OrderBy(c => c), cleared.OrderBy(c => c));
        }

        [Fact]
        public void ALineOfFiveMakesTheAngelThatClearsEveryMarkOfTheTypeItIsSwappedWith()
        {
            Level level = TestWorld.OpenLevel(1);
            // The first row lays 4 4 3 4 4. Swiping (2,1) up fills the gap and makes a line of
            // five, which leaves a single angel.
            Lay(level, "44.44", "..4");
            FirstRoundAfter(MarkAt(2, 1), Direction.Up);
            Assert.Single(Extras(level, ExtraMarkType.RenriLia));

            // 0 never appears in the background, so the only 0s are at (1,0), (3,1) and (0,3).
            // Swapping the angel at (0,0) with the 0 to its right clears those three cells and the
            // angel's own cell.
            Lay(level, "40", "...0", "", "0");
            MarkAt(0, 0).SetExtraType(ExtraMarkType.RenriLia);
            var cleared = FirstRoundAfter(MarkAt(0, 0), Direction.Right);

            Assert.Equal(new[] { (0, 0), (0, 3), (1, 0), (3, 1) }, cleared.OrderBy(c => c));
        }

        [Fact]
        public void ACrossThatFallsTogetherMakesABothWayExploder()
        {
            Level level = TestWorld.OpenLevel(1);
            // the line of 0 in row 5 goes, and the 4s above it fall into a cross around (2, 5)
            Lay(level, "", "", "", "..4", "..44", ".400", "..4.0");
            // Swiping (4,6) up swaps its 0 with the background 1 at (4,5), so row 5 holds 0s at
            // columns 2 to 4. Once they go, the 4s drop. Column 2 gets 4s at rows 4 to 6, and row
            // 5 gets 4s at columns 1 to 3.
            TestWorld.Swipe(MarkAt(4, 6), Direction.Up);
            TestWorld.SettleLevel();

            Assert.Equal(SimpleMarkType.Meat, Assert.Single(Extras(level, ExtraMarkType.BothExploder)).type);
        }

        [Fact]
        public void ASquareMakesABombThatClearsTheCellsAroundIt()
        {
            Level level = TestWorld.OpenLevel(1);
            // Rows "44" and "4.4" leave the background 3 at (1,1). Swiping (2,1) left puts a 4
            // there, which completes a 2x2 square of 4s at the top-left corner.
            Lay(level, "44", "4.4");
            FirstRoundAfter(MarkAt(2, 1), Direction.Left);
            Assert.Single(Extras(level, ExtraMarkType.Bomb));

            Lay(level, "", "", ".44", "...4");
            MarkAt(2, 2).SetExtraType(ExtraMarkType.Bomb);
            // Swiping (3,3) up makes the 4s at (1,2), (2,2) and (3,2) a line. The bomb at (2,2)
            // then clears the 3x3 block from (1,1) to (3,3), and the matched cells all lie inside
            // that block.
            var cleared = FirstRoundAfter(MarkAt(3, 3), Direction.Up);

            var around = from x in Enumerable.Range(1, 3) from y in Enumerable.Range(1, 3) select (x, y);
            Assert.Equal(around.OrderBy(c => c), cleared.OrderBy(c => c));
        }
    
        [Fact]
        public void ABoardWithNoMoveLeftIsShuffled()
        {
            Level level = TestWorld.OpenLevel(1);
            // With no rows, every cell takes the diagonal background, and the assert confirms no
            // swap on it makes a line.
            Lay(level);
            Assert.False(level.combinationFinder.CheckPreCombinations(level.markCollection));

            // Asking for move checking on a dead board is expected to shuffle it into one that has
            // a move but no ready-made line.
            level.StartMoveChecking();
            TestWorld.SettleLevel();

            Assert.True(level.combinationFinder.CheckPreCombinations(level.markCollection));
            Assert.False(level.CheckCombinations());
            // The shuffled board must hold more than two distinct types.
            Assert.True(level.markCollection.AllMarks().GetSimpleMarks().Select(m => m.type).Distinct().Count() > 2);
        }

        [Fact]
        public void AnOrderIsFedByMatchingItsType()
        {
            Level level = TestWorld.OpenLevel(1);
            // Exactly one visitor must have Brocolli as its first order, and Single fails
            // otherwise.
            Visitor visitor = UnityEngine.Object.FindObjectsOfType<Visitor>().Single(v => v.order.GetFirstType() == SimpleMarkType.Brocolli);
            int wanted = visitor.order.GetFirstValue();

            // Swiping (2,1) up lines up three 0s in the top row. This feeds the Brocolli order, so
            // that order must drop by at least 3.
            Lay(level, "00", "..0");
            TestWorld.Swipe(MarkAt(2, 1), Direction.Up);
            TestWorld.SettleLevel();

            Assert.True(visitor.order.GetFirstValue() <= wanted - 3);
            // The visitor's counter label must show the remaining value.
            Assert.Equal(visitor.order.GetFirstValue().ToString(), visitor.orderCounterText.text);

            // Fulfilling the first pair's full count returns true, and GetFirstValue then reads 0.
            var twoTypes = new Order(new OrderPair(SimpleMarkType.Brocolli, 3), new OrderPair(SimpleMarkType.Cheese, 3));
            Assert.True(twoTypes.Fulfill(new OrderPair(SimpleMarkType.Brocolli, 3)));
            Assert.Equal(0, twoTypes.GetFirstValue());
        }

        [Fact]
        public void ReachingTheAimEndsInVictoryWithTheStarsSavedAndTheNextLevelOpen()
        {
            Level level = TestWorld.OpenLevel(1);
            // Each pass finds a visitor not yet fed and lays two of its first type in the top row
            // with a third just below. It then swipes that third mark up. The casting to char only
            // gives Lay a digit while the type's enum value is 0 to 9.
            for (int i = 0; i < 20 && !Level.isFinished; i++)
            {
                Visitor hungry = UnityEngine.Object.FindObjectsOfType<Visitor>().First(v => !v.isFed());
                char type = (char)('0' + (int)hungry.order.GetFirstType());
                Lay(level, new string(type, 2), ".." + type);
                TestWorld.Swipe(MarkAt(2, 1), Direction.Up);
                // Waits up to 3000 frames until the level ends or the board takes input again with
                // no check running.
                Assert.True(Engine.RunUntil(() => Level.isFinished || level.swipeControl.isPlayable && !level.checkIsRunning, 3000));
            }
            Assert.True(Engine.RunUntil(() => level.bar.isCompleted && UnityEngine.Object.FindObjectOfType<VictoryPanel>() != null, 5000));

            ProgressFile progress = Configurations.GetProgressFile();
            LevelHistory history = progress.GetLevelHistoryByIndex(1);
            Assert.Equal(level.scoreManager.GetScoreCount(), history.score);
            // The saved stars equal the number of thresholds the score reaches. For example, a
            // score of 1200 passes 500 and 1000, which gives 2 stars.
            Assert.Equal(new[] { 500, 1000, 1500 }.Count(cost => history.score >= cost), history.stars);
            Assert.Contains(2, progress.openLevelIndexes);

            // Next leads back to the map with the pre-level panel open. Play then loads level 2
            // through the level scene.
            Assert.True(Player.Tap("Next"));
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == MapScene.Name, 300));
            Player.Frames(2);
            Assert.True(GameObject.Find("PreLevelPanel").activeSelf);
            Assert.True(Player.Tap("Play"));
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == LevelScene.Name && Level.level != null, 300));
            Assert.Equal(2, SerializeManager.levelIndex);
        }

        [Fact]
        public void RunningOutOfStepsOffersStepsForGoldfishAndGivingUpCostsALife()
        {
            Level level = TestWorld.OpenLevel(1);
            TestWorld.PlayLastStep(level);
            Assert.Equal(0, StepManager.numSteps);
            Assert.False(level.swipeControl.isPlayable);

            // Adding 100 goldfish makes sure the purchase can go through. Continue then costs 9
            // and gives back 5 steps.
            CoinsManager.Add(100, false);
            int coins = CoinsManager.CoinsCount;
            Assert.True(Player.Tap("Continue"));
            TestWorld.SettleLevel();
            Assert.Equal(5, StepManager.numSteps);
            Assert.Equal(coins - 9, CoinsManager.CoinsCount);

            TestWorld.PlayLastStep(level);
            // Giving up after the second run-out costs one life, and going home saves no stars for
            // level 1.
            int lives = LifeController.LifesCount;
            Assert.True(Player.Tap("GiveUp"));
            Assert.True(Player.Tap("Ok"));
            Assert.Equal(lives - 1, LifeController.LifesCount);
            Assert.True(Player.Tap("Home"));
            Assert.Equal(0, Configurations.GetProgressFile().GetLevelHistoryByIndex(1).stars);
        }

        [Fact]
        public void EachBonusTouchedOnAMarkSpendsOneAndClearsItsCells()
        {
            Level level = TestWorld.OpenLevel(1);
            int paws = BonusManager.GetBonusCount(BonusType.Paw);
            // A GiveBonus object set for 2 paws hands them out within one frame.
            new GameObject("GiveBonus").AddComponent<GiveBonus>().Set("type", BonusType.Paw).Set("count", 2);
            Player.Frames(1);
            Assert.Equal(paws + 2, BonusManager.GetBonusCount(BonusType.Paw));

            // The 3x3 block around (3,3) runs from (2,2) to (4,4). A Paw is expected to clear only
            // the touched cell, a Bomb that block, and the angel bonus every mark of the touched
            // type. The layout puts the only 4s at (0,0), (3,3) and (6,6).
            var around = from x in Enumerable.Range(2, 3) from y in Enumerable.Range(2, 3) select (x, y);
            var expected = new Dictionary<BonusType, IEnumerable<(int, int)>>
            {
                { BonusType.Paw, new[] { (3, 3) } },
                { BonusType.Bomb, around },
                { BonusType.RenriLia, new[] { (0, 0), (3, 3), (6, 6) } },
            };
            foreach (var bonus in expected)
            {
                // The layout is laid again each round, because the previous bonus cleared cells
                // and the board refilled them.
                Lay(level, "4", "", "", "...4", "", "", "......4");
                // Adding one makes sure the bonus is in stock. The button's name is the enum name
                // followed by "Bonus".
                BonusManager.Add(bonus.Key, 1);
                int count = BonusManager.GetBonusCount(bonus.Key);
                Assert.True(Player.Tap(bonus.Key + "Bonus"));

                var cleared = FirstRoundAfter(() => TouchCell(MarkAt(3, 3)));

                Assert.Equal(bonus.Value.OrderBy(c => c), cleared.OrderBy(c => c));
                Assert.Equal(count - 1, BonusManager.GetBonusCount(bonus.Key));
            }
        }

        [Fact]
        public void ChooseModeWithNoRuleTakesTheTappedMark()
        {
            Level level = TestWorld.OpenLevel(1);
            List<SimpleMark> chosen = null;
            // The handler subscribes after the mode is enabled. A single touch on (3,3) must
            // report exactly that one mark.
            level.EnableMarkChooseMode(1);
            SwipeControl.OnMarksChosenInMarkChooseMode += marks => chosen = marks.ToList();

            TouchCell(MarkAt(3, 3));

            Assert.Equal(new[] { MarkAt(3, 3) }, chosen);
        }

        [Fact]
        public void TheAutoPlayerSwitchedOnFromTheDebugControlsPlaysTheLevelToItsEnd()
        {
            Level level = TestWorld.OpenLevel(1);
            UnityEngine.Object.FindObjectOfType<DebugControlled>().SwitchAutoPlayer();
            try
            {
                level.TryToRequestAutoPlayStep();
                // Waits up to 60000 frames for either ending, victory or the buy-steps offer. It
                // then checks that the auto player actually spent steps.
                Assert.True(Engine.RunUntil(() => UnityEngine.Object.FindObjectOfType<VictoryPanel>() != null
                    || UnityEngine.Object.FindObjectOfType<BuyExtraStepsPanel>() != null, 60000));
                Assert.True(StepManager.SpentSteps > 0);
            }
            finally
            {
                // The auto-play flag lives in static settings, so it is reset even if the test
                // fails, which stops it carrying into later tests.
                DebugControlled.settings.autoPlayMode = false;
            }
        }
    
        [Fact]
        public void ThePrompterHintsAMoveAfterAWhileWithoutOne()
        {
            Level level = TestWorld.OpenLevel(1);
            SimpleMark hinted = null;
            // Waits for any mark to start its swapping hint. The frame limit is the advice delay
            // plus 2, times 50.
            Assert.True(Engine.RunUntil(() => (hinted = level.markCollection.AllMarks().GetSimpleMarks().FirstOrDefault(m => m.isSwaping)) != null,
                (DataManager.instance.commonSettings.timeToAdvice + 2) * 50));

            // The hint must not appear before the advice delay has passed.
            Assert.True(Time.time >= DataManager.instance.commonSettings.timeToAdvice);
            // The hinted mark must have some neighbour whose swap makes a line, which MakesLine
            // tests without changing the board.
            Assert.Contains(DirectionMethods.All(), d => hinted.neighbors.FromDirection(d) != null && MakesLine(level, hinted, hinted.neighbors.FromDirection(d)));
        }

        [Fact]
        public void TheSuperCatsAbilityFillsWithScoreAndIsSpentWhenUsedAndALongPressShowsItsCard()
        {
            // The persistent objects are built first so SuperCatSystem exists before the card is
            // added and chosen.
            Engine.Build(Persistent.Create);
            SuperCatSystem.instance.AddSuperCatCard(SuperCatType.Hoshi, 1, false);
            SuperCatSystem.instance.ChooseCatAsCurrent(SuperCatType.Hoshi);
            Level level = TestWorld.OpenLevel(1);
            var button = UnityEngine.Object.FindObjectOfType<SuperCatAbilityButton>();
            var press = button.GetComponent<ButtonLongPress>();

            // This tap is expected to act as the long press. It shows the chosen cat's card and
            // pauses time at scale 0, and closing the card brings the scale back to 1.
            Assert.True(Player.Tap("SuperCatAbility", -1, 40));
            Assert.Equal(SuperCatType.Hoshi, UnityEngine.Object.FindObjectOfType<NewSuperCardPanel>().GetComponentInChildren<SuperCatCardObject>().CurrentType);
            Assert.Equal(0f, Time.timeScale);
            Assert.True(Player.Tap("CloseCatCard"));
            Assert.Equal(1f, Time.timeScale);

            Lay(level, "12", "21");
            // Filling the ability with exactly its cost makes the quick press usable.
            level.superCatAbilityManager.FillAbility(new ScoreContainer(SuperCatSystem.instance.GetCatAbilityCost(SuperCatType.Hoshi)));
            Assert.True(press.interactableForQuickPress);

            // A press and release with no hold counts as the quick press. The two touches that
            // follow are the ability's targets.
            press.OnPointerDown(new PointerEventData(null));
            press.OnPointerUp(new PointerEventData(null));
            TouchCell(MarkAt(0, 0));
            TouchCell(MarkAt(7, 7));
            TestWorld.SettleLevel();

            // The touched marks, laid as 1 at (0,0) and background 3 at (7,7), are expected to end
            // as Raspberry and Cheese. The ability is then spent and the button inactive.
            Assert.Equal(SimpleMarkType.Raspberry, MarkAt(0, 0).type);
            Assert.Equal(SimpleMarkType.Cheese, MarkAt(7, 7).type);
            Assert.False(press.interactableForQuickPress);
            Assert.False(button.isActiveNow);
        }
    
        [Fact]
        public void TimeModeEndsWhenTheTimeRunsOut()
        {
            // Level 5 is a timed level that shows a LevelTimer.
            Level level = TestWorld.OpenLevel(5);
            Assert.True(Level.isTimeMode);
            Assert.False(UnityEngine.Object.FindObjectOfType<LevelTimer>() == null);
            int steps = StepManager.numSteps;

            // Waits up to 40 * 50 frames for the buy-steps offer to appear when time runs out.
            Assert.True(Engine.RunUntil(() => UnityEngine.Object.FindObjectOfType<BuyExtraStepsPanel>() != null, 40 * 50));

            Assert.True(Time.time >= 30f);
            // Time runs out through numStepsOrSeconds while numSteps stays as it was. The clock
            // label reads 00:00 and the board stops taking input.
            Assert.Equal(0, StepManager.numStepsOrSeconds);
            Assert.Equal(steps, StepManager.numSteps);
            Assert.Equal("00:00", GameObject.Find("Time").GetComponent<UnityEngine.UI.Text>().text);
            Assert.False(level.swipeControl.isPlayable);
        }
    }
}
