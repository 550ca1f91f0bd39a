using UnityEngine;

namespace RenriLia.Interface
{
    /// <summary>
    /// The cat at the map's left edge; it plays its animation when a tapped small cat counts for
    /// the cat-tap daily task.
    /// </summary>
    public class LeftCat : MonoBehaviour
    {
        private static readonly int triggerPlay = Animator.StringToHash("Play");

        private Animator animator;

        private void Awake()
        {
            animator = GetComponent<Animator>();
        }

        public void Play()
        {
            animator.SetTrigger(triggerPlay);
        }
    }
}
