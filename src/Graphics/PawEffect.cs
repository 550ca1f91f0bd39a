/*
 * Plays one of nine length-specific paw animations through triggers "Length_1" to "Length_9",
 * optionally rotated first; Disable resets rotation and deactivates the object.
 */
using RenriLia.Data;
using UnityEngine;

namespace RenriLia.Graphics
{
    public class PawEffect : MonoBehaviour
    {
        private Animator animator;
        private static int[] animTriggers; 

        private void Awake()
        {
            // The trigger hashes are built once and shared statically by all instances.
            if (animTriggers == null)
            {
                animTriggers = new int[9];
                for (int i = 0; i < 9; i++)
                {
                    animTriggers[i] = Animator.StringToHash("Length_" + (i + 1));
                }
            }

            animator = GetComponent<Animator>();
        }

        public void PlayEffect(int lengthInCells, float customAngle = 0)
        {
            if (customAngle != 0)
            {
                // Rotates relative to the current rotation, so angles accumulate until Disable
                // resets them.
                transform.Rotate(new Vector3(0,0, customAngle));
            }
            // lengthInCells must be between 1 and 9; 3 selects "Length_3".
            animator.SetTrigger(animTriggers[lengthInCells - 1]);
        }

        public void Disable()
        {
            transform.rotation = Quaternion.identity;
            gameObject.SetActive(false);
        }
    }
}
