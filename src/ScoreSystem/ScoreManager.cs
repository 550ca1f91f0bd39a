/*
 * Accumulates incoming ScoreContainer tallies for a level, applying a temporary multiplier while
 * its step budget remains, pushing the running totals to the ScoreRenderer on the same object, and
 * lighting star objects as the points pass the Level.level.starsCost thresholds.
 * EnableMultiplyingScoreFor starts the multiplier, and DecrementStepCountForMultiply counts it
 * down until it resets.
 */
using RenriLia.Game;
using RenriLia.Game.LevelGeneration;
using RenriLia.Debug;
using UnityEngine;

namespace RenriLia.ScoreSystem
{
    public class ScoreManager : MonoBehaviour
    {
        private int scorePoints;

        private ScoreContainer totalScoreContainer;

        private ScoreRenderer scoreRenderer;

        [SerializeField]
        private GameObject[] stars;

        [SerializeField]
        private float[] starProgressBarValues;
        private float[] starProgressBarRanges;
        private int nextStarIndex = 0;

        private void Awake()
        {
            totalScoreContainer = new ScoreContainer();
            scoreRenderer = gameObject.GetComponent<ScoreRenderer>();

            foreach (var star in stars)
            {
                star.SetActive(false);
            }

            // Needs at least three progress values; e.g. {0, 0.3, 0.7} gives ranges {0.3, 0.4,
            // 0.3}, the widths between successive marks and the end of the bar.
            starProgressBarRanges = new float[3] { starProgressBarValues[1], starProgressBarValues[2] - starProgressBarValues[1], 1 - starProgressBarValues[2] };
        }

        public int GetScoreCount()
        {
            return scorePoints;
        }

        int stepCountForMultilpy = 0;
        float scoreMultiplier = 1f;

        public void UnfoldContainer(ScoreContainer container)
        {
            if (stepCountForMultilpy > 0)
            {
                // Scaling changes the caller's container itself, so its scorePoints are already
                // multiplied when they are added below and appended to the total.
                container.MultiplyScore(scoreMultiplier);
            }

            scorePoints += container.scorePoints;
            
            totalScoreContainer.Append(container);
            // The renderer is skipped only when the level is finished and the debug setting asks
            // to stop score updates.
            if (!Level.isFinished || !DebugControlled.settings.stopUpdateScoreOnFinish)
            {
                scoreRenderer.UpdateScore(totalScoreContainer);
            }

            UpdateStarsProgressBar();
        }

        private void UpdateStarsProgressBar()
        {
            if (nextStarIndex > 2)
            {
                return;
            }

            // Only the next unlit star is checked, so each call lights at most one star, in order.
            if (scorePoints >= Level.level.starsCost[nextStarIndex])
            {
                stars[nextStarIndex].SetActive(true);

                nextStarIndex++;

                if (nextStarIndex == 3)
                {
                    return;
                }
            }
        }

        public void ResetScore()
        {
            scorePoints = 0;
            totalScoreContainer = new ScoreContainer();
        }
        
        public void UpdateVisitors(int numVisitors)
        {
            scoreRenderer.UpdateVisitors(numVisitors);
        }
        
        public void EnableMultiplyingScoreFor(float multiplier, int stepCount)
        {
            // stepCount is the number of DecrementStepCountForMultiply calls until the multiplier
            // drops back to 1.
            this.scoreMultiplier = multiplier;
            this.stepCountForMultilpy = stepCount;
        }

        /// <summary>
        /// Декрементит кол-во шагов для мультипликации очков и выключает, если кол-во шагов исчерпано
        /// </summary>
        /// <returns>Действует ли еще мультипликация</returns>
        public bool DecrementStepCountForMultiply()
        {
            this.stepCountForMultilpy--;

            // E.g. starting from 3, the third call reaches zero, resets the multiplier and returns
            // false.
            bool isInactive = this.stepCountForMultilpy == 0;

            if (isInactive)
            {
                this.scoreMultiplier = 1f;
            }

            return !isInactive;
        }
    }
}
