/*
 * Shows a move hint after the board has stayed idle for a set time. It subscribes to level and
 * swipe events: level initialization loads the hint settings and starts a once-per-second
 * UpdateTimer, stable-state events let the timer count, and any player action stops a running hint
 * and resets the timer. When the count reaches timeToAdvice, TakeAdvice asks the level for a
 * near-combination and nudges that swap pair out and back. If there is none, it pulses a bomb or
 * RenriLia extra mark instead. The animated marks are kept in fields so that ResetSwapingMarks can
 * restore them if a hint is interrupted.
 */
using UnityEngine;
using System.Collections;
using RenriLia.InputSystem;
using RenriLia.Game.Combinations;
using RenriLia.Game.Marks;
using RenriLia.Game.LevelGeneration;
using System.Collections.Generic;

namespace RenriLia.Game.StepPrompter {

    public class Prompter : MonoBehaviour {

        //  Характеристики подсказки

        [HideInInspector]
        public SpriteRenderer StableSprite;
        
       
        public float adivceSwapDistance = 0.08f;

        public float adviceSwapLatency = 0.05f;
        
        float swapSpeed;

        /// <summary>
        /// Seconds of idle stable state before a hint appears; the value is replaced from common
        /// settings when the level is initialized.
        /// </summary>
        int timeToAdvice = 5;
        
        //  Технические переменные для подсказки

        private enum PromptState {
            Stable,
            NonStable
        }
        /// <summary>
        /// Stable lets UpdateTimer count, and NonStable holds the count at zero. The state starts
        /// as NonStable until the level is initialized.
        /// </summary>
        PromptState state;

        /// <summary>
        /// Prevents two TakeAdvice coroutines from running at the same time.
        /// </summary>
        bool isTakingAdvice;

        Level level;

        /// <summary>
        /// These are fields rather than locals so that InterruptAdvice can reset marks that were
        /// left mid-animation.
        /// </summary>
        SimpleMark swapMark;
        SimpleMark animatedMark;

        SimpleMark otherMark;
                
        private float PromptTimer { get; set; }

        void Awake() {
            Level.OnStableState += OnStableState;
            Level.OnLevelInitialized += OnLevelInitialized;
            SwipeControl.OnPlayerAction += OnPlayerAction;
            SwipeControl.OnStableState += OnStableState;

            state = PromptState.NonStable;
        }

        void OnDestroy() {
            Level.OnStableState -= OnStableState;
            Level.OnLevelInitialized -= OnLevelInitialized;
            SwipeControl.OnPlayerAction -= OnPlayerAction;
            SwipeControl.OnStableState -= OnStableState;
        }

        void OnLevelInitialized( object sender ) {
            state = PromptState.Stable;

            // The method is called by name after 1 s and then every 1 s. Each call adds one to
            // PromptTimer, so with timeToAdvice at 5 a hint starts about 5 s after the board
            // becomes stable.
            InvokeRepeating("UpdateTimer", 1, 1);
            level = sender as Level;

            swapSpeed = Data.DataManager.instance.commonSettings.swapSpeed;
            timeToAdvice = Data.DataManager.instance.commonSettings.timeToAdvice;
            adviceSwapLatency = Data.DataManager.instance.commonSettings.adviceSwapLatency;
            adivceSwapDistance = Data.DataManager.instance.commonSettings.adivceSwapDistance;
        }

        void OnStableState() {
            state = PromptState.Stable;
        }

        void OnPlayerAction() {
            InterruptAdvice();
            state = PromptState.NonStable;
            PromptTimer = 0;
        }

        void UpdateTimer() {

            if( state == PromptState.Stable ) {
                PromptTimer++;

                if( PromptTimer >= timeToAdvice ) {
                    PromptTimer = 0;
                    StartCoroutine(TakeAdvice());
                }
            }
            else {
                PromptTimer = 0;
            }
        }
        
        IEnumerator TakeAdvice() {

            if( isTakingAdvice ) yield break;

            isTakingAdvice = true;
            // Switching to NonStable stops the timer from counting while the hint plays.
            state = PromptState.NonStable;

            Direction SwapDirection = Direction.None;

            // SwapDirection is passed by ref so the level can report which way the hint swap must
            // go.
            Combination foundedPreCombination = level.GetPreCombination(ref SwapDirection, true);

            
            if( foundedPreCombination != null ) {

                // The third mark of the found combination is the one that moves, and its neighbor
                // in SwapDirection is the partner it swaps with.
                swapMark = foundedPreCombination[2];
                otherMark = swapMark.neighbors.FromDirection(SwapDirection);


                // The hint is skipped if the marks are 0.7 units or more apart or either one is
                // already swapping; the fields are still cleared below.
                if( Vector3.Distance(swapMark.thisTransform.position, otherMark.thisTransform.position) < 0.7f && !swapMark.isSwaping && !otherMark.isSwaping ) {

                    swapMark.isSwaping = true;
                    otherMark.isSwaping = true;
                    
                    // Each partial swap is awaited in turn, so the nudge finishes before the
                    // return starts; both run at a tenth of the normal swap speed.
                    yield return StartCoroutine(swapMark.InterruptedSmoothSwap(SwapDirection, swapSpeed * 0.1f, adivceSwapDistance, adviceSwapLatency)); //Меняем местами и выводим из положения для соблазнения.
                    yield return StartCoroutine(swapMark.InterruptedSmoothSwap(SwapDirection, swapSpeed * 0.1f, adivceSwapDistance, adviceSwapLatency)); //Возвращаем обратно.

                    // Resetting the sprite positions clears any offset that the two partial swaps
                    // leave behind.
                    swapMark.ResetSpritePosition();
                    otherMark.ResetSpritePosition();

                    swapMark.isSwaping = false;
                    otherMark.isSwaping = false;
                }
                swapMark = null;
                otherMark = null;
                
            }
            else {
                
                var bomb = level.GetCustomExtraMark(ExtraMarkType.Bomb, true);
                var angel = level.GetCustomExtraMark(ExtraMarkType.RenriLia, true);

                // If both a bomb and a RenriLia mark are found, one is picked with even odds. If
                // only one is found, that one is used. If neither is found, the result is null and
                // no hint plays.
                animatedMark = 
                    bomb == null ?
                    (angel == null ? null : angel) :
                    (angel == null ? bomb :
                    UnityEngine.Random.value > 0.5f ? angel : bomb);

                if( animatedMark != null ) {

                    animatedMark.isSwaping = true;

                    yield return StartCoroutine(animatedMark.PingPongSizeAnimate(2));

                    animatedMark.isSwaping = false;

                    animatedMark = null;
                }
            }

            // Returning to Stable lets the timer count toward the next hint.
            state = PromptState.Stable;
            isTakingAdvice = false;
        }

        void InterruptAdvice() {
            // This stops TakeAdvice and the swap or size coroutines started on this component,
            // which can leave marks mid-animation; the restore then runs as a new coroutine.
            StopAllCoroutines();
            StartCoroutine(ResetSwapingMarks());
        }

        IEnumerator ResetSwapingMarks() {
            // After waiting one frame, the coroutine restores each mark that a stopped hint left
            // in the fields.
            yield return null;

            if( swapMark != null ) {

                swapMark.ResetSpritePosition();
                swapMark.isSwaping = false;
                swapMark = null;
            }

            if( otherMark != null ) {

                otherMark.ResetSpritePosition();
                otherMark.isSwaping = false;
                otherMark = null;

            }

            if( animatedMark != null ) {

                animatedMark.ResetAnimationToExtraSize();
                animatedMark.isSwaping = false;

                animatedMark = null;
            }

            // Clearing the flag allows the next TakeAdvice to run.
            isTakingAdvice = false;
        }

        void Update() {

        }
    }
}
