/*
 * Tracks the player's remaining moves in static state shared by every caller, or, when TimeMode is
 * on, forwards changes to a TimeModeManager timer on the same object. Start must run before the
 * static methods, since it caches the TimeModeManager and ScoreRenderer they use and resets the
 * counters. In step mode each change is also pushed to the renderer; in time mode numSteps stays
 * near a 9999 value and the timer carries the real budget.
 */
using UnityEngine;
using UnityEngine.UI;
using RenriLia.Data;
using RenriLia.Game.LevelGeneration;
using RenriLia.ScoreSystem;
using RenriLia.Game.TimeMode;
using RenriLia.Game;

namespace RenriLia.ScoreSystem
{
    public class StepManager : MonoBehaviour
    {
        public static int numSteps { get; private set; }

        public static int defaultNumSteps = 0;

        private static ScoreRenderer scoreRenderer;

        public static bool TimeMode
        {
            get
            {
                return infiniteSteps;
            }
            set
            {
                infiniteSteps = value;
                // Turning TimeMode off leaves numSteps and defaultNumSteps as they are.
                if (value)
                {
                    numSteps = 9999;
                    defaultNumSteps = 9999;
                }
            }
        }

        private static TimeModeManager timeModeManager;

        public static bool TimerIsUp { get; set; }

        /// <summary>
        /// In time mode this returns whole timer seconds, truncated by the int cast; otherwise it
        /// returns the step count.
        /// </summary>
        public static int numStepsOrSeconds { get { return TimeMode ? (int)timeModeManager.Time.TotalSeconds : numSteps; } }

        private static bool infiniteSteps;

        public static int SpentSteps { get; private set; }

        private void Start()
        {
            timeModeManager = GetComponent<TimeModeManager>();
            scoreRenderer = gameObject.GetComponent<ScoreRenderer>();
            numSteps = defaultNumSteps;
            scoreRenderer.UpdateSteps(numSteps);
            SpentSteps = 0;
            TimerIsUp = false;
        }

        public static void Decrement(int value = 1)
        {
            if (!Level.isFinished)
            {
                // Counts one spent move per call regardless of value, and only while the level is
                // unfinished.
                SpentSteps++;
            }

            if (TimeMode)
            {
                if (Level.isFinished)
                {
                    timeModeManager.Decrement(value);
                    return;
                }

                // Only the first decrement moves numSteps below the default, e.g. 9999 to 9998,
                // which makes StepsNotSpent return false from then on.
                if (numSteps == defaultNumSteps)
                {
                    numSteps -= value;
                }
            }
            else
            {
                numSteps -= value;
                scoreRenderer.UpdateSteps(numSteps);
            }
        }

        public static void Increment(int value = 1)
        {
            if (TimeMode)
            {
                // In time mode, value is handed to the timer as added time instead of steps.
                timeModeManager.AddTimeAndRestartTimer(value);
            }
            else
            {
                numSteps += value;
                scoreRenderer.UpdateSteps(numSteps);
            }
        }

        public void Add(int value)
        {
            Increment(value);
        }

        public void Reset()
        {
            numSteps = defaultNumSteps;
            scoreRenderer.UpdateSteps(numSteps);
        }

        public static bool StepsNotSpent()
        {
            // True until the first move lowers numSteps, or while added steps keep it at or above
            // the default.
            return numSteps >= defaultNumSteps;
        }

        public static bool HasStepsOrSeconds()
        {
            if (TimeMode)
            {
                return timeModeManager.Time.TotalSeconds > 0;
            }
            return numSteps > 0;
        }

        public bool StepsHasEnd()
        {
            return (numSteps <= 0) || (TimeMode && TimerIsUp);
        }

        public static void StopTimerIfTimeMode()
        {
            if (TimeMode)
            {
                timeModeManager.StopTimer();
            }
        }

        private void OnDestroy()
        {
            // TimeMode is static, so without this reset it would stay set after this object is
            // destroyed.
            TimeMode = false;
        }

        public static void OnFlyingTimerReachedAction(GameObject flyGameObject, SimpleMarkType markType)
        {
            // Both parameters are ignored; a fixed configured number of seconds is added unless
            // the timer has run out.
            if (!TimerIsUp)
            {
                timeModeManager.Increment(DataManager.instance.commonSettings.timeMarkIncrementValueInSeconds);
            }
        }

        public static Vector3 GetTimerPosition()
        {
            return timeModeManager.TimerPosition;
        }

        public static int GetMinimalSecondsCount()
        {
            return timeModeManager.minimalSecondsCount;
        }

        public void SetStepsOrSeconds(int steps, int seconds)
        {
            if (TimeMode)
            {
                timeModeManager.SetTime(seconds);
            }
            else
            {
                // Setting the default as well makes Reset and StepsNotSpent use the new budget.
                defaultNumSteps = steps;
                numSteps = steps;
                scoreRenderer.UpdateSteps(numSteps);
            }
        }
    }
}
