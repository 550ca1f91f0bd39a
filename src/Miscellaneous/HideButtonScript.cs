/*
 * On Start, disables interaction on a HideableButton according to the mode chosen in the
 * inspector. Closed always disables it, and Open leaves it alone. Each conditional mode disables
 * it when FeatureManager reports that feature as not opened. The check runs once, so a feature
 * unlocked later does not re-enable the button through this script.
 */
using UnityEngine;
using RenriLia.Interface;

namespace RenriLia.Miscellaneous
{
    public class HideButtonScript : MonoBehaviour
    {
        public enum HideButtonMode
        {
            /// <summary>
            /// Unity stores the mode as its integer value, so reordering or inserting members
            /// changes the mode saved in existing scenes and prefabs. Open is 0, so it is what a
            /// new component starts with.
            /// </summary>
            Open = 0, Closed, OpenIfSuperCatsAreOpened,OpenIfBonusesAreOpened,OpenIfFirstAttemptDailyTasksAreOpened,OpenIfFridgeAreOpened
        }
        [SerializeField]HideableButton thisHideableButton;

        [SerializeField]HideButtonMode mode;

        private void Start()
        {
            // There is no default branch, so an integer that matches no member leaves the button
            // as it is.
            switch(mode)
            {
                case HideButtonMode.Open:
                    break;
                case HideButtonMode.Closed:
                    thisHideableButton.Disinteract();    
                    break;
                case HideButtonMode.OpenIfSuperCatsAreOpened:
                    if (!FeatureManager.instance.SuperCatsAreOpened())
                        thisHideableButton.Disinteract();
                    break;
                case HideButtonMode.OpenIfBonusesAreOpened:
                    if (!FeatureManager.instance.BonusesAreOpened())
                        thisHideableButton.Disinteract();
                    break;
                case HideButtonMode.OpenIfFirstAttemptDailyTasksAreOpened:
                    if (!FeatureManager.instance.FirstAttemptDailyTaskAreOpened())
                        thisHideableButton.Disinteract();
                    break;
                case HideButtonMode.OpenIfFridgeAreOpened:
                    if (!FeatureManager.instance.FridgesAreOpened())
                        thisHideableButton.Disinteract();
                    break;

            }
        }
    }
}
