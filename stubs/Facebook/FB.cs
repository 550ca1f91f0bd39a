// Stand-in for the Facebook SDK: FB, written from the game's calls (src/FacebookSystem.cs).
// Init completes at once. Logging in signs in the player of this machine (its user and machine names):
// no key of a real service is used, and the same player gets the same token every time.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public static class FB
    {
        static HideUnityDelegate onHideUnity;

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        /// <summary>
        /// onHideUnity is stored but nothing in this stub ever calls it, whereas the Facebook SDK
        /// calls it when its own screens cover or uncover the game.
        /// </summary>
        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
        {
            FB.onHideUnity = onHideUnity;
            IsInitialized = true;
            if (onInitComplete != null)
                onInitComplete();
        }

        /// <summary>The app-activation event: nothing is sent anywhere.</summary>
        public static void ActivateApp()
        {
        }

        /// <summary>
        /// The permissions are ignored and no login dialog appears, so the login succeeds whenever
        /// Init has run; the Facebook SDK instead shows a dialog asking the player to grant them,
        /// which the player may decline or cancel.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            LoginResult result;
            if (!IsInitialized)
            {
                result = new LoginResult(null, "FB.Init() has not been called.");
            }
            else
            {
                string player = Environment.UserName + "@" + Environment.MachineName;
                byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes("facebook:" + player));
                string userId = (BitConverter.ToUInt64(hash, 0) % 1000000000000000UL).ToString();
                string tokenString = "EAA" + Convert.ToHexString(hash).ToLowerInvariant();
                AccessToken.CurrentAccessToken = new AccessToken(tokenString, userId);
                result = new LoginResult(AccessToken.CurrentAccessToken, null);
            }
            if (callback != null)
                callback(result);
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
        }
    }

    public class AccessToken
    {
        internal AccessToken(string tokenString, string userId)
        {
            TokenString = tokenString;
            UserId = userId;
        }

        public static AccessToken CurrentAccessToken { get; internal set; }

        public string TokenString { get; private set; }

        public string UserId { get; private set; }
    }

    public interface IResult
    {
        string Error { get; }

        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    internal class LoginResult : ILoginResult
    {
        internal LoginResult(AccessToken accessToken, string error)
        {
            AccessToken = accessToken;
            Error = error;
        }

        public AccessToken AccessToken { get; private set; }

        public string Error { get; private set; }

        /// <summary>
        /// Always false in this stub; in the Facebook SDK a login result reports true when the
        /// player closes the dialog without logging in.
        /// </summary>
        public bool Cancelled
        {
            get { return false; }
        }
    }
}
