/*
 * Asks the player to confirm a risky cloud save or load. It shows the text for the given warning
 * kind and points the Yes button at SyncPanel's matching IgnoringDanger method, followed by hiding
 * this panel through its PanelControler.
 */
using RenriLia.Game;
using RenriLia.Graphics;
using UnityEngine;
using UnityEngine.UI;

namespace RenriLia.Interface
{
    public class SyncWarningPanel : MonoBehaviour
    {
        [SerializeField] private Text warningSaveText;
        [SerializeField] private Text warningLoadText;
        [SerializeField] private SyncPanel syncPanel;
        [SerializeField] private Button yesButton;

        public void ShowWarning(SyncWarningType syncWarningType)
        {
            gameObject.SetActive(true);
            switch (syncWarningType)
            {
                case SyncWarningType.DangerousSaving:
                    warningSaveText.enabled = true;
                    warningLoadText.enabled = false;
                    // Clearing first keeps only the listeners for the current warning, so a save
                    // warning shown after a load warning cannot also start a load.
                    yesButton.onClick.RemoveAllListeners();
                    yesButton.onClick.AddListener(syncPanel.TryToSaveIgnoringDanger);
                    yesButton.onClick.AddListener(DisablePanel);
                    break;
                case SyncWarningType.DangerousLoading:
                    warningSaveText.enabled = false;
                    warningLoadText.enabled = true;
                    yesButton.onClick.RemoveAllListeners();
                    yesButton.onClick.AddListener(syncPanel.TryToLoadIgnoringDanger);
                    yesButton.onClick.AddListener(DisablePanel);
                    break;
            }
        }

        /// <summary>
        /// Requires a PanelControler on the same GameObject, which is looked up with GetComponent
        /// on every call.
        /// </summary>
        private void DisablePanel()
        {
            GetComponent<PanelControler>().DisappearAndDisable();
        }
    }
}
