// Stand-in for the Google Play Games plugin: the client behind PlayGamesPlatform. Signing in succeeds for
// the player of this machine (unless a test leaves it unanswered); the ID token is given only when the configuration requested it.
using System;
using GooglePlayGames.BasicApi;
using GooglePlayGames.Native.Cwrapper;
using GooglePlayGames.OurUtils;

namespace GooglePlayGames.Native
{
    internal class NativeClient
    {
        readonly PlayGamesClientConfiguration configuration;

        internal NativeClient(PlayGamesClientConfiguration configuration)
        {
            this.configuration = configuration;
        }

        internal bool Authenticated { get; private set; }

        internal string UserId { get; private set; }

        internal string UserName { get; private set; }

        internal void Authenticate(Action<bool> callback)
        {
            if (PlayGamesPlatform.TestOnlyLeaveSignInUnanswered)
                return;
            UserId = MachinePlayer.Id;
            UserName = MachinePlayer.Name;
            Authenticated = true;
            Logger.d("Signed in " + UserName + " (" + UserId + ")");
            if (callback != null)
                callback(true);
        }

        internal string GetIdToken()
        {
            if (!Authenticated)
            {
                Logger.w("GetIdToken: not signed in.");
                return null;
            }
            if (!configuration.IsRequestingIdToken)
            {
                Logger.w("GetIdToken: the configuration did not request an ID token.");
                return null;
            }
            return Google.Developers.IdTokenIssuer.Issue(UserId);
        }
    }
}
