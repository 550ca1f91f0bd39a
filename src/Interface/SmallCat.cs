/*
 * Drives one small cat: a randomized animation speed, a heart animation, a mew sound, and a tap
 * that goes to analytics and daily tasks under the cat's numeric id.
 */
namespace RenriLia.Interface {
    using RenriLia.Miscellaneous.DailyTasks;
    using RenriLia.Sounds;
    using UnityEngine;
    using UnityEngine.Analytics;

    public class SmallCat : MonoBehaviour {
        public int id;
        private Animator animator;
        private static readonly int parameterSpeed = Animator.StringToHash("Speed");
        private static readonly int triggerShowHeart = Animator.StringToHash("ShowHeart");

        private void Awake() {
            // Each instance gets a playback speed between 0.8 and 1.2, so several cats do not
            // animate in step.
            this.animator = base.GetComponent<Animator>();
            this.animator.SetFloat(parameterSpeed, Random.Range(0.8f, 1.2f));
        }

        public void PlayAnimation() {
            this.animator.SetTrigger(triggerShowHeart);
        }

        public void PlayMewSound() {
            SoundSystem.instance.PlaySoundUnscaled(Sound.Mew);
        }

        /// <summary>
        /// Editor-time default: the id is parsed from the text after the first underscore, so
        /// "Cat_3" gives 3. With no underscore, IndexOf returns -1, the whole name is parsed, and
        /// int.Parse throws if it is not numeric.
        /// </summary>
        private void Reset() {
            this.id = int.Parse(name.Substring(this.name.IndexOf("_") + 1));
        }

        public void RegisterTap() {
            Analytics.CustomEvent("SmallCatTap");
            DailyTasksManager.instance.RegisterCatTap(this.id);
        }
    }
}
