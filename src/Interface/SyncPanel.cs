/*
 * Runs cloud save and load of player progress as coroutines started from UI buttons. Each attempt
 * shows a loading image, checks the internet connection and sign-in, then compares the remote
 * played time with local progress before sending or replacing data. Results go to SyncNoticePanel,
 * and risky cases go to SyncWarningPanel, whose Yes button calls back into the IgnoringDanger
 * methods here. Coroutines share their outcome through Container<bool> objects that inner
 * coroutines write and outer ones read after yielding.
 */
using System.Collections;
using RenriLia.Data;
using RenriLia.Debug;
using RenriLia.Game;
using RenriLia.Services;
using UnityEngine;

namespace RenriLia.Interface
{
    public class SyncPanel : MonoBehaviour
    {
        [SerializeField] private SyncNoticePanel syncNoticePanel;
        [SerializeField] private SyncWarningPanel syncWarningPanel;
        [SerializeField] private GameObject authorizedPanel;
        [SerializeField] private GameObject nonAuthorizedPanel;
        [SerializeField] private GameObject loadngImage;

        private void OnEnable()
        {
            authorizedPanel.SetActive(true);
            nonAuthorizedPanel.SetActive(false);
        }

        public void TryToAuthFacebook()
        {
            StartCoroutine(TryToAuthFacebookCoroutine());
        }

        /// <summary>
        /// Signs in through FacebookSystem after a connection check. Only a successful sign-in
        /// switches to the authorized view, and any failure shows an error in the notice panel. The
        /// loading image stays on until the end, whichever branch ran.
        /// </summary>
        private IEnumerator TryToAuthFacebookCoroutine()
        {
            loadngImage.SetActive(true);
            Container<bool> successContainer = new Container<bool>(false);
            Container<bool> isConnected = new Container<bool>(false);
            yield return StartCoroutine(ConnectionChecker.CheckInternetConnection(isConnected));
            if (!isConnected.Value)
            {
                syncNoticePanel.ShowError(SyncErrorType.NoConnection);
            }
            else
            {
                yield return StartCoroutine(FacebookSystem.instance.AutoAuthenticateWithFirebase(successContainer));
                if (!successContainer.Value)
                {
                    syncNoticePanel.ShowError(SyncErrorType.NoAuthorization);
                }
                else
                {                   
                    authorizedPanel.SetActive(true);
                    nonAuthorizedPanel.SetActive(false);
                }
            }


            loadngImage.SetActive(false);
        }

        public void TryToSave()
        {
            StartCoroutine(TryToSaveEnumerator());
        }

        public void TryToLoad()
        {
            StartCoroutine(TryToLoadEnumerator());
        }

        /// <summary>
        /// Called from the warning panel's Yes button: repeats the save and sends progress even
        /// when LocalTimeIsBigger is false for the remote time.
        /// </summary>
        public void TryToSaveIgnoringDanger()
        {
            StartCoroutine(TryToSaveEnumerator(true));
        }

        /// <summary>
        /// Called from the warning panel's Yes button: repeats the load and replaces local progress
        /// even when LocalTimeIsBigger is true for the remote time.
        /// </summary>
        public void TryToLoadIgnoringDanger()
        {
            StartCoroutine(TryToLoadEnumerator(true));
        }

        /// <summary>
        /// One container carries every stage's result. It stays false if the connection or sign-in
        /// check fails, so saving is skipped; after SaveEnumerator it holds the result of the last
        /// step that ran.
        /// </summary>
        private IEnumerator TryToSaveEnumerator(bool ignoringDanger = false)
        {
            loadngImage.SetActive(true);
            Container<bool> successContainer = new Container<bool>(false);

            yield return StartCoroutine(CheckConnectionAndAuthorization(successContainer));
            if (successContainer.Value)
            {
                yield return StartCoroutine(SaveEnumerator(successContainer, ignoringDanger));
            }

            // The overwrite event is logged only for forced saves that succeeded, and only when
            // the debug settings enable event logging.
            if (successContainer.Value && ignoringDanger && DebugControlled.settings.enableLogEvents)
            {
                FirebaseSystem.instance.LogEvent(AnalyticsEventType.OverwriteFullProgress);
            }

            loadngImage.SetActive(false);
        }

        private IEnumerator TryToLoadEnumerator(bool ignoringDanger = false)
        {
            loadngImage.SetActive(true);
            Container<bool> successContainer = new Container<bool>(false);

            yield return StartCoroutine(CheckConnectionAndAuthorization(successContainer));
            if (successContainer.Value)
            {
                yield return StartCoroutine(LoadEnumerator(successContainer, ignoringDanger));
            }

            // The same rule as for saving applies: only a successful forced load, with event
            // logging enabled, records the event.
            if (successContainer.Value && ignoringDanger && DebugControlled.settings.enableLogEvents)
            {
                FirebaseSystem.instance.LogEvent(AnalyticsEventType.OverloadFullProgress);
            }

            loadngImage.SetActive(false);
        }

        /// <summary>
        /// Sets the container to true when the device is online and either already authorized with
        /// Firebase or signed in now through Google Play services. When offline, it shows the
        /// connection error and leaves the container false, which the caller reads as a stop.
        /// </summary>
        private IEnumerator CheckConnectionAndAuthorization(Container<bool> successContainer)
        {
            Container<bool> isConnected = new Container<bool>(false);
            yield return StartCoroutine(ConnectionChecker.CheckInternetConnection(isConnected));
            if (!isConnected.Value)
            {
                syncNoticePanel.ShowError(SyncErrorType.NoConnection);
            }
            else if (!FirebaseSystem.instance.isAuthorized)
            {
                yield return StartCoroutine(GooglePlayServicesSystem.instance.AutoAuthenticateWithFirebase(successContainer));
                if (!successContainer.Value)
                {
                    // A failed sign-in here shows the authorization error, as the connection is fine.
                    syncNoticePanel.ShowError(SyncErrorType.NoAuthorization);
                }
            }
            else
            {
                successContainer.Value = true;
            }
        }

        /// <summary>
        /// Fetches the remote played time first, and a failed fetch is shown as a connection error.
        /// Progress is sent when LocalTimeIsBigger returns true for the remote time or the caller
        /// forces it. Otherwise the warning panel asks the player, and Yes restarts the save with
        /// ignoringDanger set.
        /// </summary>
        private IEnumerator SaveEnumerator(Container<bool> tempSuccessContainer, bool ignoringDanger = false)
        {
            ProgressSystem.instance.ResetTime();
            yield return StartCoroutine(FirebaseSystem.instance.CheckPlayedTime(tempSuccessContainer));
            if (!tempSuccessContainer.Value)
            {
                syncNoticePanel.ShowError(SyncErrorType.NoConnection);
                yield break;
            }

            int playedTime = FirebaseSystem.instance.playedTime;
            if (ProgressSystem.instance.LocalTimeIsBigger(playedTime) || ignoringDanger)
            {
                yield return StartCoroutine(ProgressSystem.instance.SaveAndSendProgress(tempSuccessContainer));
                if (tempSuccessContainer.Value)
                {
                    syncNoticePanel.ShowSuccess(SyncSuccessType.SuccessSaving);
                }
                else
                {
                    syncNoticePanel.ShowError(SyncErrorType.NoConnection);
                }
            }
            else
            {
                syncWarningPanel.ShowWarning(SyncWarningType.DangerousSaving);
            }
        }

        private IEnumerator LoadEnumerator(Container<bool> tempSuccessContainer, bool ignoringDanger = false)
        {
            ProgressSystem.instance.ResetTime();
            yield return StartCoroutine(FirebaseSystem.instance.CheckPlayedTime(tempSuccessContainer));
            if (!tempSuccessContainer.Value)
            {
                syncNoticePanel.ShowError(SyncErrorType.NoConnection);
                yield break;
            }

            int playedTime = FirebaseSystem.instance.playedTime;
            // A remote played time of 0 is treated as having no cloud save, so the load stops with
            // the NoSave error before any comparison.
            if (playedTime == 0)
            {
                syncNoticePanel.ShowError(SyncErrorType.NoSave);
                yield break;
            }

            // Loading mirrors saving: it replaces local progress when LocalTimeIsBigger is false
            // for the remote time, or when forced. Otherwise the player sees the DangerousLoading
            // warning.
            if (!ProgressSystem.instance.LocalTimeIsBigger(playedTime) || ignoringDanger)
            {
                yield return StartCoroutine(ProgressSystem.instance.GetAndReplace(tempSuccessContainer));
                if (tempSuccessContainer.Value)
                {
                    syncNoticePanel.ShowSuccess(SyncSuccessType.SuccessLoading);
                }
                else
                {
                    syncNoticePanel.ShowError(SyncErrorType.NoConnection);
                }
            }
            else
            {
                syncWarningPanel.ShowWarning(SyncWarningType.DangerousLoading);
            }
        }
    }
}
