/*
 * Loops a train object forever: it is placed at this object's local position, shown for
 * animationLength seconds, hidden, and then kept hidden for a random pause between
 * randomAddTimeMin and randomAddTimeMax seconds before the next pass.
 */
using System.Collections;
using UnityEngine;

namespace RenriLia.Miscellaneous
{
    public class Train : MonoBehaviour
    {
        [SerializeField]
        private float animationLength;

        [SerializeField]
        private float randomAddTimeMin;

        [SerializeField]
        private float randomAddTimeMax;

        [SerializeField]
        private GameObject train;

        private void Start()
        {
            StartCoroutine(TrainStart());
        }

        private IEnumerator TrainStart()
        {
            while (true)
            {
                // The position is set again on every pass, so each appearance starts from the same
                // spot.
                train.transform.localPosition = transform.localPosition;
                train.SetActive(true);

                yield return new WaitForSeconds(animationLength);

                train.SetActive(false);

                float randomStartTime = UnityEngine.Random.Range(randomAddTimeMin, randomAddTimeMax);
                yield return new WaitForSeconds(randomStartTime);
            }
        }
    }
}
