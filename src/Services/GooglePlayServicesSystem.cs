/*
 * Signs the local user into Google Play Games with an ID token requested, then passes that token
 * to FirebaseSystem for Firebase sign-in. The static instance holds one shared component.
 * AutoAuthenticateWithFirebase starts sign-in, waits for the trial-ended flag set by the login
 * callback or CancelTrying, and reports the outcome through a bool container.
 */
using System.Collections;
using RenriLia.Data;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace RenriLia.Services
{
    public class GooglePlayServicesSystem : MonoBehaviour
    {
        /// <summary>
        /// Set by the first Awake; any later copy destroys its own game object.
        /// </summary>
        public static GooglePlayServicesSystem instance;

        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
            else
            {
                DestroyImmediate(gameObject);
            }
        }

        public bool AuthenticationTrialEnded { get; private set; }
        public string AuthenticationToken { get; private set; }
        public bool isAuthorized { get; private set; }

        /// <summary>
        /// The outcome is written into successContainer, so a caller passing none gets no result.
        /// </summary>
        public IEnumerator AutoAuthenticateWithFirebase(Container<bool> successContainer = null)
        {
            if (successContainer == null)
            {
                successContainer = new Container<bool>(false);
            }
            // Cleared first, so an earlier attempt's end does not end the wait for this one.
            AuthenticationTrialEnded = false;
            Authenticate();
            yield return new WaitUntil(() => AuthenticationTrialEnded);
            if (isAuthorized)
            {
                yield return StartCoroutine(FirebaseSystem.instance.Authorize(AuthenticationToken, successContainer));
            }
            else
            {
                successContainer.Value = false;
            }
        }

        public void Authenticate()
        {
            PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
                .RequestIdToken()
                .Build();
            // The configuration must be set before Activate makes Play Games the Social platform
            // behind Social.localUser.
            PlayGamesPlatform.InitializeInstance(config);
            PlayGamesPlatform.DebugLogEnabled = true;
            PlayGamesPlatform.Activate();
            Social.localUser.Authenticate(LoginCallBack);
        }

        private void LoginCallBack(bool success)
        {
            if (success)
            {
                // The cast depends on Activate having installed Play Games.
                AuthenticationToken = ((PlayGamesLocalUser) Social.localUser).GetIdToken();
                isAuthorized = true;
            }
            AuthenticationTrialEnded = true;
        }

        public void CancelTrying()
        {
            AuthenticationTrialEnded = true;
            // These calls stop coroutines started on this component and on FirebaseSystem.
            StopAllCoroutines();
            FirebaseSystem.instance.StopAllCoroutines();
        }
    }
}
