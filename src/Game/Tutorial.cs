/*
 * Pauses the game without opening the menu and passes a tutorial index to InitTutorial; it also
 * scrolls a tutorial panel to a prompt and pulses that prompt.
 */
using UnityEngine;
using UnityEngine.UI;
using RenriLia.Interface;

namespace RenriLia.Game {
    public class Tutorial : MonoBehaviour {

        [SerializeField]
        private GameObject[] tutorialIndicators;
        [SerializeField]
        private RectTransform tutorialContent;
        [SerializeField]
        private GameObject[] tutorialPrompts;
        [SerializeField]
        private InitTutorial initTutorial;

        /// <summary>
        /// A value of -1 means no tutorial is set, and MoveToPrompt does nothing until Initialize
        /// supplies a non-negative index.
        /// </summary>
        int tutorialIndex = -1;

        public void Initialize(int tutorialIndex) {
            PauseMenu.PauseGameWithoutOpenMenu();
            this.tutorialIndex = tutorialIndex;
            initTutorial.Initialize(this.tutorialIndex);
        }

        int pulseTrigger = Animator.StringToHash("Pulse");
        void MoveToPrompt() {
            if( tutorialIndex >= 0 ) {

                Vector2 tmp = tutorialContent.anchoredPosition;
                // Index 0 scrolls to the top, and index n scrolls to n*400-200; for example, index
                // 2 gives 600.
                if(tutorialIndex == 0)
                    tmp.y = 0;
                else
                    tmp.y = tutorialIndex * 400 - 200;

                tutorialContent.anchoredPosition = tmp;

                // This needs tutorialPrompts to be longer than the index and an Animator on that
                // prompt.
                tutorialPrompts[tutorialIndex].GetComponent<Animator>().SetTrigger(pulseTrigger);
            }
        }

        void ResetIndicators() {
            foreach( var item in tutorialIndicators ) {
                item.SetActive(false);
            }
        }

        public void ResetScrollBarValue() {
            Vector2 tmp = tutorialContent.anchoredPosition;
            tmp.y = 0;
            tutorialContent.anchoredPosition = tmp;
        }
    }
}
