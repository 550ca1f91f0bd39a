/*
 * Each time the object is enabled, it waits animationTime seconds of real time, then deactivates
 * itself and decrements the reward visualization counter.
 */
using System.Collections;
using RenriLia.Graphics.RewardVisualization;
using UnityEngine;

namespace RenriLia.Graphics
{
    public class FlyUI : MonoBehaviour
    {
        [SerializeField] private float animationTime;

        private void OnEnable()
        {
            StartCoroutine(Animate());
        }

        public IEnumerator Animate()
        {
            // Real-time wait, so it still finishes while Time.timeScale is zero.
            yield return new WaitForSecondsRealtime(animationTime);
            
            gameObject.SetActive(false);
            RewardVisualizationSystem.instance.DecrementCounter();
        }
    }
}
