/*
 * Runs a countdown in whole seconds, shows it as MM:SS in a UI Text, and raises OnCount each
 * second and OnTimerIsUp when the count ends. Activate sets the time, shows the object and starts
 * CountCoroutine. AddAndRestart, Decrement, Increment, SetTime and Stop change the time or the
 * running loop from outside. isPaused stops the subtraction but not the one-second waits, and
 * isWorking prevents a second count loop from starting while one runs.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;
using RenriLia.Data;
using RenriLia.Sounds;

namespace RenriLia.Game.TimeMode {

    public class LevelTimer : MonoBehaviour {

        [SerializeField]
        private Text timerText;

        public TimeSpan Time { get; private set; }
        public bool isPaused = false;

        public delegate void TimerIsUp( object sender );
        /// <summary>
        /// Вызывается когда время заканчивается.
        /// </summary>
        public event TimerIsUp OnTimerIsUp;

        public delegate void TimerCounts( object sender );
        /// <summary>
        /// Вызывается каждый раз когда секунда уходит.
        /// </summary>
        public event TimerCounts OnCount;

        TimeSpan oneSecond = TimeSpan.FromSeconds(1);

        public void Activate( int seconds ) {
            Time = TimeSpan.FromSeconds(seconds);
            UpdateTimerText();

            gameObject.SetActive(true);
            StartCoroutine(CountCoroutine());
        }

        /// <summary>
        /// Возвращает текущее значение целым числом.
        /// </summary>
        public int TotalSeconds {
            get {
                return (int)Time.TotalSeconds;
            }
        }

        public bool isWorking { get; private set; }

        IEnumerator CountCoroutine() {

            // A second start while a loop is running returns at once, so AddAndRestart then only
            // adds the time.
            if( isWorking ) yield break;

            yield return WaitInstructions.WaitOneTenthOfSecond;

            SoundSystem.instance.PlaySound(Sound.TimerStart);

            isWorking = true;
            // Allows Decrement to start a new smooth run-down display during this count.
            isMovedToZero = false;
            // The loop checks before each wait. For example, Activate(3) raises OnCount at 2, 1
            // and 0, and then raises OnTimerIsUp.
            while( Time.TotalSeconds > 0 ) {

                yield return WaitInstructions.WaitOneSecond;

                // A paused second is skipped, but the loop keeps polling once per second.
                if( isPaused ) continue;

                Time = Time.Subtract(oneSecond);

                if( Time.TotalSeconds == 5 ) {
                    PulseTimer();
                }

                UpdateTimerText();
                OnCount?.Invoke(this);
            }
            InvokeIsUpEvent();
            isWorking = false;
        }

        public void AddAndRestart( int valueInSeconds ) {

            Time = Time.Add(TimeSpan.FromSeconds(valueInSeconds));

            UpdateTimerText();

            StartCoroutine(CountCoroutine());
        }

        public void Decrement(int valueInSeconds) {
            // StartCoroutine runs SmoothMovingToZero up to its first wait immediately, so the
            // run-down starts from the time before the subtraction.
            StartSmoothMovingToZero();
            Time = Time.Subtract(TimeSpan.FromSeconds(valueInSeconds));

            CheckIsUpAndInvokeEvent();
        }

        public void Increment(int valueInSeconds) {
            Time = Time.Add(TimeSpan.FromSeconds(valueInSeconds));
            UpdateTimerText();
        }

        /// <summary>
        /// Запрашивает остановку работы отсчёта времени.
        /// </summary>
        public void Stop() {
            isWorking = false;
            StopAllCoroutines();
        }

        void CheckIsUpAndInvokeEvent() {
            // The event fires only at exactly zero. A decrement past zero leaves Time negative,
            // and the up event then comes from a running CountCoroutine when its loop ends.
            if( Time.TotalSeconds == 0 ) {
                InvokeIsUpEvent();
            }
        }

        void InvokeIsUpEvent() {
            OnTimerIsUp?.Invoke(this);
        }

        /// <summary>
        /// Обновление текста на канве.
        /// </summary>
        void UpdateTimerText( bool custom = false, TimeSpan customTimeSpan = default(TimeSpan) ) {
            // The custom flag lets SmoothMovingToZero show a value other than Time. Minutes and
            // Seconds are components, so 3725 s is shown as 02:05 with the hour dropped.
            TimeSpan ts = (custom == true) ? customTimeSpan : this.Time;
            timerText.text = string.Format("{0:D2}:{1:D2}", ts.Minutes,
                                                            ts.Seconds);
        }

        bool isMovedToZero = false;

        void StartSmoothMovingToZero() {
            if( isMovedToZero == false )
                StartCoroutine(SmoothMovingToZero());
        }

        IEnumerator SmoothMovingToZero() {

            isMovedToZero = true;

            int currentCounterTimeInSeconds = (int)Time.TotalSeconds;

            // The display counts down one second every twentieth of a second; for example, from 40
            // it reaches 00:00 after 40 steps, about 2 s.
            while( currentCounterTimeInSeconds > 0 ) {

                currentCounterTimeInSeconds--;
                currentCounterTimeInSeconds = Mathf.Clamp(currentCounterTimeInSeconds, 0, int.MaxValue);
                UpdateTimerText(true, TimeSpan.FromSeconds(currentCounterTimeInSeconds));

                yield return WaitInstructions.WaitOneTwentyOfSecond;
            }
        }

        int pulseTrigger = Animator.StringToHash("Pulse");
        void PulseTimer() {
        }

        public void SetTime( int seconds ) {
            // Stop first clears isWorking and the coroutines, so the new loop started by Activate
            // is not rejected.
            Stop();
            Activate(seconds);
        }

        void OnDestroy() {
            // Removes all subscribers when the object is destroyed.
            OnTimerIsUp = null;
            OnCount = null;
        }

    }
}
