/*
 * Bot that makes one move each time the PlayStep coroutine runs. It subscribes to
 * Level.OnLevelInitialized in Awake, and the handler captures the level and the SwipeControl on
 * the same GameObject and builds the latency wait, so PlayStep needs a level initialized first.
 * PlayStep waits until no step is running and input is playable. Starting from a random choice, it
 * then tries a pre-combination swap, a bomb and a RenriLia move in rotation, until one succeeds or
 * all three fail.
 */
using System.Collections;
using System.Collections.Generic;
using RenriLia.Data;
using RenriLia.Game.Combinations;
using RenriLia.Game.LevelGeneration;
using RenriLia.Game.Marks;
using RenriLia.InputSystem;
using UnityEngine;

using Random = UnityEngine.Random;

namespace RenriLia.Game.AutoPlayerBot
{
    public class AutoPlayer : MonoBehaviour
    {
        #region Inspector

        /// <summary>
        /// Turned into WaitInstructions.WaitLatencyBetweenSteps on level initialization, so a
        /// change takes effect only at the next initialization.
        /// </summary>
        public float latencyBetweenSteps = 0.15f;

        #endregion

        #region Variables

        private Level level;

        private SwipeControl swipeControl;

        /// <summary>
        /// True while PlayStep is blocked waiting for the previous step or for playable input.
        /// </summary>
        private bool onWaiting;
        /// <summary>
        /// Held true from the start of a move to its end, so an overlapping PlayStep call waits
        /// until the move is finished.
        /// </summary>
        private bool isMakeStep;

        /// <summary>
        /// When true, the bar's order types are passed to GetPreCombination so the search can
        /// favour them.
        /// </summary>
        private bool preferInOrderCombinations = true;

        #endregion

        #region Unity Events

        private void Awake()
        {
            Level.OnLevelInitialized += OnLevelInitialized;
        }

        private void OnDestroy()
        {
            Level.OnLevelInitialized -= OnLevelInitialized;
        }

        #endregion

        public IEnumerator PlayStep()
        {
            if (isMakeStep || !swipeControl.isPlayable)
                onWaiting = true;

            // Polls once per frame until both conditions clear.
            while (isMakeStep || !swipeControl.isPlayable)
                yield return null;

            onWaiting = false;

            isMakeStep = true;

            // The integer overload excludes the maximum, so the result is 0, 1 or 2. For example,
            // a start of 2 tries the kinds in the order 2, 0, 1.
            int randomIndex = Random.Range(0, 3);
            int i = 0;
            while (i < 3)
            {
                switch (randomIndex)
                {
                    case 0:
                        var swapDirection = Direction.None;
                        var orderTypes = preferInOrderCombinations ? level.bar.GetOrderTypes() : null;
                        var foundedPreCombination = level.GetPreCombination(ref swapDirection, true, orderTypes);
                        if (foundedPreCombination != null)
                        {
                            yield return StartCoroutine(swipeControl.Processing(foundedPreCombination[2], null,
                                swapDirection));
                            // Setting i to 4 and then incrementing it past 3 ends the loop after
                            // one successful move.
                            i = 4;
                        }

                        break;
                    case 1:
                        var bomb = level.GetCustomExtraMark(ExtraMarkType.Bomb, true);
                        if (bomb != null)
                        {
                            yield return StartCoroutine(swipeControl.ExplodeBomb(bomb));
                            i = 4;
                        }

                        break;
                    case 2:
                        var angel = level.GetCustomExtraMark(ExtraMarkType.RenriLia, true);

                        // Uses the first neighbour, in DirectionMethods.All order, that exists, is
                        // not a RenriLia and is not a block. The inner break leaves only the
                        // foreach loop, and the case's own break then leaves the switch.
                        if (angel != null && !angel.isBlockType)
                            foreach (var dir in DirectionMethods.All())
                            {
                                var neighbor = angel.neighbors.FromDirection(dir);

                                if (neighbor != null &&
                                    neighbor.extraType != ExtraMarkType.RenriLia && !neighbor.isBlockType)
                                {
                                    yield return StartCoroutine(swipeControl.UseRenriLia(angel, neighbor, dir));
                                    i = 4;
                                    break;
                                }
                            }

                        break;
                }

                i++;
                randomIndex++;
                if (randomIndex > 2)
                    randomIndex = 0;
            }

            isMakeStep = false;
        }

        /// <summary>
        /// Rebuilt on every level initialization, so each level gets a fresh latency wait and fresh
        /// references.
        /// </summary>
        public void OnLevelInitialized(object sender)
        {
            WaitInstructions.WaitLatencyBetweenSteps = new WaitForSeconds(latencyBetweenSteps);
            level = sender as Level;
            swipeControl = GetComponent<SwipeControl>();
        }
    }
}
