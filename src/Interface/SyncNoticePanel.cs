/*
 * Shows a result dialog for sync attempts: it activates itself and enables only the text that
 * matches the given error or success kind. After a successful load the OK button also loads the
 * "MainMap" scene; after a successful save the OK button's runtime listeners are cleared.
 */
using RenriLia.Game;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace RenriLia.Interface
{
    public class SyncNoticePanel : MonoBehaviour
    {
        [SerializeField] private Text errorText;
        [SerializeField] private Text successSaveText;
        [SerializeField] private Text successLoadText;
        [SerializeField] private Text errorNoSaveText;
        [SerializeField] private Text errorNoAuthorizationText;
        [SerializeField] private Button okButton;

        /// <summary>
        /// Each error text is tied to one SyncErrorType value, so at most one of them is enabled,
        /// and both success texts are hidden.
        /// </summary>
        public void ShowError(SyncErrorType errorType)
        {
            gameObject.SetActive(true);
            successLoadText.enabled = false;
            successSaveText.enabled = false;
            errorText.enabled = errorType == SyncErrorType.NoConnection;
            errorNoSaveText.enabled = errorType == SyncErrorType.NoSave;
            errorNoAuthorizationText.enabled = errorType == SyncErrorType.NoAuthorization;
        }

        public void ShowSuccess(SyncSuccessType syncSuccessType)
        {
            gameObject.SetActive(true);
            errorText.enabled = false;
            errorNoSaveText.enabled = false;
            errorNoAuthorizationText.enabled = false;
            switch (syncSuccessType)
            {
                case SyncSuccessType.SuccessSaving:
                    successSaveText.enabled = true;
                    successLoadText.enabled = false;
                    // Clearing here drops a scene-load listener left from an earlier successful
                    // load, so pressing OK after saving does not change the scene.
                    okButton.onClick.RemoveAllListeners();
                    break;
                case SyncSuccessType.SuccessLoading:
                    successSaveText.enabled = false;
                    successLoadText.enabled = true;
                    okButton.onClick.RemoveAllListeners();
                    // Listeners are cleared first, so repeated loads still leave only one
                    // scene-load listener.
                    okButton.onClick.AddListener(LoadMainMap);
                    break;
            }
        }

        private void LoadMainMap()
        {
            SceneManager.LoadScene("MainMap");
        }
    }
}
