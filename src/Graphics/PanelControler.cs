/*
 * Shows and hides an animated panel, coordinating with PanelSystem and playing panel sounds.
 * OnEnable plays the appear sound, registers the opening (as exclusive when exclusiveMode or the
 * one-time flag is set), and can schedule an automatic close. Every closing path runs
 * DisappearAndDisableCoroutine. It registers the close, fires the "Disappear" trigger, waits 0.42
 * s of real time, then deactivates the object.
 */
using System.Collections;
using RenriLia.Interface;
using RenriLia.Sounds;
using UnityEngine;

namespace RenriLia.Graphics
{
    public class PanelControler : MonoBehaviour
    {
        private Animator thisAnimator;
        private static readonly int triggerDisappear = Animator.StringToHash("Disappear");

        [SerializeField] private bool autoDisappear;

        [ConditionalField(nameof(autoDisappear))]
        [SerializeField] private float autoDisappearDelay = 1f;

        [SerializeField] private bool exclusiveMode;
        [SerializeField] private bool ignorePanelSystem;
        [SerializeField] private bool muteSound;

        /// <summary>
        /// Set by DisappearAndDisableExclusiveHide. It skips the closing registration for that hide
        /// and the opening registration on the next enable, where it is cleared.
        /// </summary>
        private bool isHidingFromExclusive;
        private bool isDisabling;

        /// <summary>
        /// Set by SetTemporarilyExclusive before the panel opens, and cleared on the next close.
        /// </summary>
        private bool oneTimeExclusiveMode;

        private void Awake()
        {
            thisAnimator = GetComponent<Animator>();
        }

        private void OnEnable()
        {
            if (!exclusiveMode && !muteSound && SoundSystem.instance != null)
            {
                SoundSystem.instance.PlaySoundUnscaled(Sound.PanelAppear);
            }

            if (!ignorePanelSystem)
            {
                if (isHidingFromExclusive)
                {
                    isHidingFromExclusive = false; // Switching back from exclusive
                }
                else
                {
                    // Same as exclusiveMode || oneTimeExclusiveMode.
                    bool actuallyExclusiveMode = exclusiveMode ? exclusiveMode : oneTimeExclusiveMode;
                    PanelSystem.instance.RegisterOpeningPanel(this, actuallyExclusiveMode);
                }
            }

            if (autoDisappear)
            {
                StartCoroutine(DisappearAndDisableIn(autoDisappearDelay));
            }
        }

        private void OnDisable()
        {
        }

        private IEnumerator DisappearAndDisableIn(float seconds)
        {
            yield return new WaitForSecondsRealtime(seconds);
            if (gameObject.activeInHierarchy)
            {
                DisappearAndDisable();
            }
        }

        public void SetTemporarilyExclusive()
        {
            oneTimeExclusiveMode = true;
        }

        public void DisappearAndDisable()
        {
            StartCoroutine(DisappearAndDisableCoroutine());
        }

        public void DisappearAndDisableExclusiveHide()
        {
            isHidingFromExclusive = true;
            StartCoroutine(DisappearAndDisableCoroutine());
        }

        public void DisappearAndDisableForceNotExclusive()
        {
            StartCoroutine(DisappearAndDisableCoroutine(true));
        }

        private IEnumerator DisappearAndDisableCoroutine(bool forceNotExclusive=false)
        {
            // Avoids a double disappear and disable when the panel starts to disappear on its own.
            if (isDisabling)
            {
                yield break;
            }

            // forceNotExclusive registers the close as non-exclusive even for an exclusiveMode
            // panel.
            bool actuallyExclusiveMode = !forceNotExclusive && (exclusiveMode ? exclusiveMode : oneTimeExclusiveMode);
            oneTimeExclusiveMode = false;

            if (!ignorePanelSystem && !isHidingFromExclusive)
            {
                PanelSystem.instance.RegisterClosingLastPanel(this, actuallyExclusiveMode);
            }

            if (!exclusiveMode && !muteSound && SoundSystem.instance != null)
            {
                // Closing plays the same PanelAppear sound as opening, under the same conditions.
                SoundSystem.instance.PlaySoundUnscaled(Sound.PanelAppear);
            }

            // Set in the same frame as the check above with no yield between, so a second close
            // request in that frame or during the wait exits early.
            isDisabling = true;
            thisAnimator.SetTrigger(triggerDisappear);
            yield return new WaitForSecondsRealtime(0.42f); //0.4 is kind of transition time between opened and closed states
            gameObject.SetActive(false);
            // Reset so the panel can close again after it is re-enabled.
            isDisabling = false;
        }

        public void ButtonClickSound()
        {
            SoundSystem.instance.PlaySoundUnscaled(Sound.ButtonClick);
        }
    }
}
