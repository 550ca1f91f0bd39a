/*
 * Switches the level into time mode and passes timer changes on to a LevelTimer. On level
 * initialization, when Level.isTimeMode is set, it hides the step counter, sets StepManager's
 * time-mode flags and starts the timer with the level's default time. It also hooks the timer-up
 * event to both the step manager and the level's playability check. The other public methods pass
 * straight through to the timer, except Increment, which adds time one second at a time.
 */
using UnityEngine;
using System.Collections;
using System;
using RenriLia.Game.LevelGeneration;
using RenriLia.ScoreSystem;
using RenriLia.Sounds;
using RenriLia.Data;

namespace RenriLia.Game.TimeMode {

    public class TimeModeManager : MonoBehaviour {

        [SerializeField]
        GameObject stepCounter;
        [SerializeField]
        LevelTimer levelTimer;

        public Vector3 TimerPosition { get; private set; }
                
        /// <summary>
        /// Starts at the largest int so that the first CheckForMinimum always records the seconds
        /// left.
        /// </summary>
        public int minimalSecondsCount = Int32.MaxValue;
        
        public TimeSpan Time => levelTimer.Time;

        void Awake() {
            Level.OnLevelInitialized += Initialize;
            // The position is captured once in Awake, so later moves of the timer are not
            // reflected.
            TimerPosition = levelTimer.transform.position;
        }

        void OnDestroy() {
            Level.OnLevelInitialized -= Initialize;
        }

        public void Initialize( object sender ) {

            if( Level.isTimeMode ) {
                stepCounter.SetActive(false);
                StepManager.TimeMode = true;

                levelTimer.Activate(Level.defaultTimeInTimeMode);
                // When the timer runs out, the step manager flag is set first, and then the
                // level's playability check runs.
                levelTimer.OnTimerIsUp += (a) => { StepManager.TimerIsUp = true; };
                levelTimer.OnTimerIsUp += Level.level.StartCheckingIfIsPlayable;
            }
        }

        void CheckForMinimum() {
            var secondsLeft = levelTimer.TotalSeconds;
            if( secondsLeft < minimalSecondsCount ) minimalSecondsCount = secondsLeft;
        }

        public void AddTimeAndRestartTimer( int valueInSeconds ) {
            levelTimer.AddAndRestart(valueInSeconds);
        }
                               
        public void Decrement( int valueInSeconds) {
            levelTimer.Decrement(valueInSeconds);
        }
                
        public void StopTimer() {
            levelTimer.Stop();
        }

        public void Increment(int valueInSeconds) {
            SoundSystem.instance.PlaySoundUnscaled(Sound.TimerIncrement);
            StartCoroutine(SmoothIncrement(valueInSeconds));
        }

        IEnumerator SmoothIncrement(int valueInSeconds) {
            // Pausing stops CountCoroutine from subtracting while the seconds are added; for
            // example, 3 seconds arrive one per twentieth of a second, over about 0.15 s.
            levelTimer.isPaused = true;
            while(valueInSeconds > 0 ) {
                levelTimer.Increment(1);
                valueInSeconds--;
                yield return WaitInstructions.WaitOneTwentyOfSecond;
            }
            levelTimer.isPaused = false;
        }

        

        public void SetTime( int seconds ) {
            levelTimer.SetTime(seconds);

        }
        

    }
}
