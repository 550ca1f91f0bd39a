using System;
using System.Collections;
using System.IO;
using System.Linq;
using RenriLia.Data;
using RenriLia.Game;
using RenriLia.Game.LevelGeneration;
using RenriLia.Game.Marks;
using RenriLia.InputSystem;
using RenriLia.Host;
using RenriLia.Interface;
using RenriLia.ScoreSystem;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace RenriLia.Tests
{
    /// <summary>What the tests share: a fresh device (its own data folder and a reset engine) and inspector fields set as a scene file would.</summary>
    internal static class TestWorld
    {
        public static string FreshDevice()
        {
            string folder = Path.Combine(Path.GetTempPath(), "renrilia-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", folder);
            Engine.Reset();
            return folder;
        }

        /// <summary>Sets an inspector field, private ones and those of base classes too.</summary>
        public static T SetField<T>(T target, string name, object value)
        {
            return Inspector.Set(target, name, value);
        }

        /// <summary>
        /// Opens a level as the map does: its indexes to SerializeManager, then LevelLoading; returns once the board takes input,
        /// past the OK of the interactive tutorial that holds back the swipes of levels 1 and 2 unless keepTutorial.
        /// </summary>
        public static Level OpenLevel(int levelIndex, bool keepTutorial = false)
        {
            Engine.Build(() => new GameObject("MainMenu").AddComponent<MainMenu>());
            MainMenu.instance.SetLevelIndexes(levelIndex, new[] { levelIndex + 1 }, false, false);
            SceneManager.LoadNow("LevelLoading", LoadSceneMode.Single);
            Assert.True(Engine.RunUntil(() => Level.level != null, 200));
            SettleLevel();
            if (!keepTutorial)
                Player.Tap("TutorialOk");
            return Level.level;
        }

        /// <summary>Runs frames until the board is still and takes input again.</summary>
        public static void SettleLevel()
        {
            Assert.True(Engine.RunUntil(() => Level.level.swipeControl.isPlayable && !Level.level.checkIsRunning
                && !Level.level.markCollection.hasMovingMarks() && !SwipeControl.isProcessing, 3000), "the board never gave input back");
            Player.Frames(5);
        }

        /// <summary>The column and row of the cell a mark stands on.</summary>
        public static (int x, int y) CellOf(SimpleMark mark)
        {
            Table table = UnityEngine.Object.FindObjectOfType<Table>();
            int index = Enumerable.Range(0, table.Count).First(i => (table[i].transform.position - mark.thisTransform.position).sqrMagnitude < 0.01f);
            int[] rows = Configurations.GetLevelSettings(SerializeManager.levelIndex).rowsCount;
            int y = 0;
            while (index >= rows[y])
                index -= rows[y++];
            return (index, y);
        }

        /// <summary>A finger that swipes a mark one cell in a direction.</summary>
        public static void Swipe(SimpleMark mark, Direction direction)
        {
            var cell = CellOf(mark);
            Assert.True(Player.Swipe(cell.x, cell.y, direction.ToString()));
        }

        /// <summary>Runs a coroutine of the game's to its end (or for 100 frames at the most); true when it ended.</summary>
        public static bool Run(MonoBehaviour owner, IEnumerator routine)
        {
            bool done = false;
            owner.StartCoroutine(Then(routine, () => done = true));
            return Engine.RunUntil(() => done, 100);
        }

        static IEnumerator Then(IEnumerator routine, Action after)
        {
            yield return routine;
            after();
        }

        /// <summary>Plays the level's last step with a move that lines three up, and waits for the offer of more steps.</summary>
        public static void PlayLastStep(Level level)
        {
            StepManager.Decrement(StepManager.numSteps - 1);
            Direction direction = Direction.None;
            var move = level.GetPreCombination(ref direction, false);
            Swipe(move[2], direction);
            Assert.True(Engine.RunUntil(() => UnityEngine.Object.FindObjectOfType<BuyExtraStepsPanel>() != null && !SwipeControl.isProcessing, 3000));
        }

        public static GameObject Child(GameObject parent, string name)
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent.transform, false);
            return child;
        }
    }
}
