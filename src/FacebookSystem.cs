using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Firebase.Auth;
using RenriLia.Data;
using RenriLia.Services;
using Firebase.Database;
using Facebook.Unity;

public class FacebookSystem : MonoBehaviour
{
    public static FacebookSystem instance;
    bool InitCompleted;

    /// <summary>
    /// Keeps a single persistent instance across scenes; later copies destroy themselves before
    /// they can initialise.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
            TryToInit();
        }
        else
        {
            DestroyImmediate(gameObject);
        }
    }

    void TryToInit()
    {
        if (!FB.IsInitialized)
        {
            // Initialize the Facebook SDK
            FB.Init(InitCallback, OnHideUnity);
        }
        else
        {
            // Already initialized, signal an app activation App Event
            FB.ActivateApp();
        }
    }

    void InitCallback()
    {
        InitCompleted = true;

        if (FB.IsInitialized)
        {
            // Signal an app activation App Event
            FB.ActivateApp();
        }
    }

    /// <summary>
    /// Freezes game time while the Facebook UI covers the game and restores normal speed when it
    /// returns.
    /// </summary>
    void OnHideUnity(bool isGameShown)
    {
        if (!isGameShown)
        {
            // Pause the game - we will need to hide
            Time.timeScale = 0;
        }
        else
        {
            // Resume the game - we're getting focus again
            Time.timeScale = 1;
        }
    }

    public void Authenticate()
    {
        FB.LogInWithReadPermissions(callback: AuthCallback);
    }

    /// <summary>
    /// The login state is read from FB.IsLoggedIn rather than the result object. The trial is
    /// marked ended on both success and failure.
    /// </summary>
    void AuthCallback(ILoginResult result)
    {
        if (FB.IsLoggedIn)
        {
            // AccessToken class will have session details
            AccessToken token = AccessToken.CurrentAccessToken;
            AuthenticationToken = token.TokenString;

            DevToDev.Analytics.SocialNetworkConnect(DevToDev.SocialNetwork.Facebook);
            isAuthorized = true;
        }
        else
        {
            isAuthorized = false;
        }

        AuthenticationTrialEnded = true;
    }

    public string AuthenticationToken { get; private set; }

    public bool isAuthorized { get; private set; }

    public bool AuthenticationTrialEnded { get; private set; }

    /// <summary>
    /// Logs in to Facebook, then signs in to Firebase with its access token; the container is
    /// false when either fails.
    /// </summary>
    public IEnumerator AutoAuthenticateWithFirebase(Container<bool> successContainer = null)
    {
        if (successContainer == null)
            successContainer = new Container<bool>();

        Authenticate();
        // Ends on the login callback or when CancelTrying sets the flag.
        yield return new WaitUntil(() => AuthenticationTrialEnded);
        if (isAuthorized)
            yield return StartCoroutine(FirebaseSystem.instance.Authorize(AuthenticationToken, successContainer, FirebaseSystem.FirebaseAuthProvider.Facebook));
        else
            successContainer.Value = false;
    }

    public IEnumerator AuthenticateWithFirebaseOnlyIfAlreadyLoggedIn(Container<bool> successContainer = null)
    {
        // Waits for the SDK init callback, which sets this flag even when init fails.
        yield return new WaitUntil(() => InitCompleted);

        if(FB.IsLoggedIn)
            yield return StartCoroutine(AutoAuthenticateWithFirebase(successContainer));
    }

    /// <summary>
    /// Marks the trial ended and stops every running coroutine on this object and on the Firebase
    /// system.
    /// </summary>
    public void CancelTrying()
    {
        AuthenticationTrialEnded = true;
        StopAllCoroutines();
        FirebaseSystem.instance.StopAllCoroutines();
    }
}
