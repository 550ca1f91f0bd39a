using UnityEngine;
using UnityEngine.UI;
using RenriLia.Debug;
using RenriLia.Services;
using RenriLia.Game;
using RenriLia.Interface;

namespace RenriLia.Miscellaneous.DailyReward
{
    /// <summary>
    /// Hides itself once the last daily reward has been given. Otherwise it shows a loading object
    /// and a non-interactive button until Enable marks ads as loaded and makes it interactive. If
    /// Enable runs before Start, the flag is already set and Start skips the loading state.
    /// </summary>
    public class DailyRewardX2Button : AdDependentElement
    {
        [SerializeField] private HideableButton hideableButton;
        [SerializeField] private GameObject loadingObject;

        Button selfButton;

        /// <summary>
        /// Lets Start see whether Enable already ran.
        /// </summary>
        private bool adsIsLoaded;

        private void Start()
        {
            selfButton = GetComponent<Button>();
            if (DailyRewardSystem.instance.LastRewardWasGiven())
            {
                gameObject.SetActive(false);
            }
            else
            {
                if (adsIsLoaded == false)
                {
                    hideableButton.Disinteract();
                    loadingObject.SetActive(true);
                }
            }
        }

        public override void Disable()
        {
        }

        public override void Enable()
        {
            if (DebugControlled.settings.enableLogEvents)
                FirebaseSystem.instance.LogEvent(AnalyticsEventType.DoubleRewardAdButtonActivate);

            adsIsLoaded = true;
            loadingObject.SetActive(false);
            hideableButton.Interact();
        }

        public void LogClickEvent()
        {
            // The event records whether the press hit an active or an inactive button, judged by
            // the Button's interactable state.
            if (DebugControlled.settings.enableLogEvents)
                FirebaseSystem.instance.LogEvent(!selfButton.interactable
                    ? AnalyticsEventType.DoubleRewardAdButtonPressNotActive
                    : AnalyticsEventType.DoubleRewardAdButtonPressActive);
        }
    }
}
