/*
 * Toggles a group of animated buttons between shown and hidden. The first animator is the
 * reference: the group counts as hidden if that object is inactive or its ShowMode flag is false.
 * Showing activates every object and fires Appear. Hiding fires Disappear but leaves the objects
 * active so the animation can play.
 */
using UnityEngine;

namespace RenriLia.Interface
{
    public class ButtonAnimationManager : MonoBehaviour
    {
        [SerializeField] private Animator[] buttons;
        
        /// <summary>
        /// Parameter names are hashed once, so each animator call uses the int id instead of
        /// looking up a string.
        /// </summary>
        private static readonly int triggerAppear = Animator.StringToHash("Appear");
        private static readonly int triggerDisappear = Animator.StringToHash("Disappear");
        private static readonly int triggerPressed = Animator.StringToHash("Pressed");
        private static readonly int triggerHighlighted = Animator.StringToHash("Highlighted");
        private static readonly int triggerNormal = Animator.StringToHash("Normal");
        private static readonly int parameterShowMode = Animator.StringToHash("ShowMode");

        public void ChangeState()
        {
            if (!buttons[0].gameObject.activeInHierarchy || !buttons[0].GetBool(parameterShowMode))
            {
                for (int i = 0; i < buttons.Length; i++)
                {
                    buttons[i].gameObject.SetActive(true);
                    
                    // Clears Pressed, Highlighted and Normal triggers left pending from earlier
                    // interaction, so they do not fire alongside Appear.
                    buttons[i].ResetTrigger(triggerPressed);
                    buttons[i].ResetTrigger(triggerHighlighted);
                    buttons[i].ResetTrigger(triggerNormal);
                    buttons[i].SetTrigger(triggerAppear);

                    buttons[i].SetBool(parameterShowMode, true);
                }   
            }
            else
            {
                for (int i = 0; i < buttons.Length; i++)
                {
                    buttons[i].ResetTrigger(triggerPressed);
                    buttons[i].ResetTrigger(triggerHighlighted);
                    buttons[i].ResetTrigger(triggerNormal);
                    buttons[i].SetTrigger(triggerDisappear);

                    buttons[i].SetBool(parameterShowMode, false);
                }   
            }
        }
        
        /// <summary>
        /// Only ever hides the group; it does nothing when the group is inactive or already hidden.
        /// </summary>
        public void ChangeStateIfShowState()
        {
            if (!buttons[0].gameObject.activeInHierarchy) return;
            
            if (buttons[0].GetBool(parameterShowMode))
            {
                ChangeState();
            }
        }
    }
}
