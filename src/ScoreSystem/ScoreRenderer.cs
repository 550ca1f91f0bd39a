/*
 * Writes score, step and visitor counts into UI Text fields and pulses the step counter through
 * its Animator when the count lands on 5 or 10.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RenriLia.ScoreSystem
{
    public class ScoreRenderer : MonoBehaviour
    {
        [SerializeField]
        private Text PointsText;

        [SerializeField]
        private Text StepsText;

        [SerializeField]
        private Text VisitorsText;

        [SerializeField]
        private Animator StepsTextAnimator;

        /// <summary>
        /// The trigger name is hashed once, so each pulse passes an int to SetTrigger instead of a
        /// string.
        /// </summary>
        private int pulseTrigger = Animator.StringToHash("Pulse");

        private void Start()
        {
            PointsText.gameObject.SetActive(true);
        }

        public void UpdateScore(ScoreContainer containter)
        {
            // Only the container's point total is shown; its per-mark counts are not displayed
            // here.
            PointsText.text = containter.scorePoints.ToString();
        }

        public void UpdateSteps(int numSteps)
        {
            StepsText.text = numSteps.ToString();
            if (isNeedToPulseStepCounter(numSteps))
            {
                PulseStepCounter();
            }
        }

        private void PulseStepCounter()
        {
            StepsTextAnimator.SetTrigger(pulseTrigger);
        }

        private bool isNeedToPulseStepCounter(int numSteps)
        {
            return (numSteps == 5 || numSteps == 10);
        }

        public void UpdateVisitors(int numVisitors)
        {
            VisitorsText.text = numVisitors.ToString();
        }
    }
}
