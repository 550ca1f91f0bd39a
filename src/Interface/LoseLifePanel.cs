/*
 * A confirmation panel shown before an action that costs a life: quitting, restarting or accepting
 * a defeat. Each InitializeFor method passes an OK action to Initialize, which rewires both
 * buttons and activates the panel. Both buttons hide the panel through panelControler before
 * running their action. The No action is null in every shown caller, so No only closes the panel.
 */
namespace RenriLia.Interface
{
    using RenriLia.Game.Levels;
    using RenriLia.Graphics;
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    public class LoseLifePanel : MonoBehaviour
    {
        [SerializeField]
        private PauseMenu pauseMenu;
        [SerializeField]
        private DefeatPanel defeatPanel;
        /// <summary>
        /// This controller is used to disable a reward buy extra steps panel
        /// </summary>
        [SerializeField]
        private PanelControler buyExtraStepsPanelControler;
        [SerializeField]
        private Button okButton;
        [SerializeField]
        private Button noButton;
        [SerializeField]
        private PanelControler panelControler;

        /// <summary>
        /// Initialize panel, when trying to quit the level from the pause menu
        /// </summary>
        public void InitializeForQuit()
        {
            Initialize(() => pauseMenu.GoHome(), null);
        }

        /// <summary>
        /// Initialize panel, when try to restart level
        /// </summary>
        public void InitializeForRestart()
        {
            Initialize(() => pauseMenu.TryToRestart(), null);
        }

        /// <summary>
        /// Initialize panel, when defeat
        /// </summary>
        public void InitializeForDefeat()
        {
            // Order matters: the extra-steps offer is hidden first, then a life is taken, and only
            // then is the defeat panel shown.
            Initialize(() => {
                buyExtraStepsPanelControler.DisappearAndDisable();
                CheckAndDecrementLife();
                defeatPanel.Initialize();
            }, null);
        }

        private void Initialize(Action actionForOkButton, Action actionForNoButton)
        {
            // Listeners are cleared first, so reopening the panel for another reason does not
            // stack callbacks; without this, OK after a quit then a restart prompt would run both
            // actions.
            okButton.onClick.RemoveAllListeners();
            okButton.onClick.AddListener(() =>
            {
                panelControler.DisappearAndDisable();
                if(actionForOkButton != null)
                {
                    actionForOkButton();
                }
            });

            noButton.onClick.RemoveAllListeners();
            noButton.onClick.AddListener(() =>
            {
                panelControler.DisappearAndDisable();
                if(actionForNoButton != null)
                {
                    actionForNoButton();
                }
            });

            // The panel only becomes visible once both buttons are wired.
            gameObject.SetActive(true);
        }

        public void CheckAndDecrementLife()
        {
            // CheckingForRestore runs before the decrement, the same order PauseMenu.TryToRestart
            // uses.
            LifeController.CheckingForRestore();
            LifeController.Decrement(true);
        }
    }
}
