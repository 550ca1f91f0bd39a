/*
 * Moves the ScrollRect on the same object up and down continuously while the coroutine runs,
 * resetting to the top on every enable. SetActiveAutoScroll(false) stops it by stopping every
 * coroutine on this component.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace RenriLia.Interface
{
    public class AutoScrollViewMoving : MonoBehaviour
    {
        [SerializeField] private float speed;
        private ScrollRect scrollRect;

        private void Awake()
        {
            scrollRect = GetComponent<ScrollRect>();
        }

        private void OnEnable()
        {
            scrollRect.verticalNormalizedPosition = 1f;
            
            SetActiveAutoScroll(true);
        }
        
        public void SetActiveAutoScroll(bool value)
        {
            if (value)
            {
                StartCoroutine(AutoScroll());
            }
            else
            {
                StopAllCoroutines();
            }
        }
        
        private IEnumerator AutoScroll()
        {
            float multiplier = 1f;
            
            while (true)
            {
                // The position moves by speed normalized units per second. The check uses >= 1 and
                // <= 0, so starting at the top flips the direction to downward on the first frame.
                // After that, it reverses each time an end is reached or passed.
                scrollRect.verticalNormalizedPosition += multiplier * Time.deltaTime * speed;
                
                if (scrollRect.verticalNormalizedPosition <= 0 || scrollRect.verticalNormalizedPosition >= 1)
                {
                    multiplier *= -1;
                }

                yield return null;
            }
        }
    }
}
