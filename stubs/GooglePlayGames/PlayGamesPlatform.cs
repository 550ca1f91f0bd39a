// Stand-in for the Google Play Games plugin: PlayGamesPlatform, written from the game's calls
// (src/Services/GooglePlayServicesSystem.cs). Activate makes it the platform behind UnityEngine.Social.
using System;
using GooglePlayGames.BasicApi;
using GooglePlayGames.Native;
using GooglePlayGames.OurUtils;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        static PlayGamesPlatform instance;

        readonly NativeClient client;

        PlayGamesPlatform(PlayGamesClientConfiguration configuration)
        {
            client = new NativeClient(configuration);
            localUser = new PlayGamesLocalUser(this);
        }

        /// <summary>Set only by a test's own call: the sign-in is never answered, as with no network.</summary>
        public static bool TestOnlyLeaveSignInUnanswered;

        public static bool DebugLogEnabled
        {
            get { return Logger.DebugLogEnabled; }
            set { Logger.DebugLogEnabled = value; }
        }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (instance == null)
                    instance = new PlayGamesPlatform(new PlayGamesClientConfiguration.Builder().Build());
                return instance;
            }
        }

        /// <summary>The first configuration stays; later calls are ignored with a warning.</summary>
        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            if (instance != null)
            {
                Logger.w("PlayGamesPlatform already initialized. Ignoring this call.");
                return;
            }
            instance = new PlayGamesPlatform(configuration);
        }

        public static PlayGamesPlatform Activate()
        {
            UnityEngine.Social.activeLocalUser = Instance.localUser;
            return Instance;
        }

        public PlayGamesLocalUser localUser { get; private set; }

        public void Authenticate(Action<bool> callback)
        {
            client.Authenticate(callback);
        }

        public string GetIdToken()
        {
            return client.GetIdToken();
        }

        internal NativeClient Client
        {
            get { return client; }
        }
    }
}
