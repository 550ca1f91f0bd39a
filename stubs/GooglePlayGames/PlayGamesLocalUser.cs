// Stand-in for the Google Play Games plugin: PlayGamesLocalUser, the signed-in player seen through UnityEngine.Social.
using System;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesLocalUser : ILocalUser
    {
        readonly PlayGamesPlatform platform;

        internal PlayGamesLocalUser(PlayGamesPlatform platform)
        {
            this.platform = platform;
        }

        public bool authenticated
        {
            get { return platform.Client.Authenticated; }
        }

        public string id
        {
            get { return platform.Client.UserId ?? ""; }
        }

        public string userName
        {
            get { return platform.Client.UserName ?? ""; }
        }

        public void Authenticate(Action<bool> callback)
        {
            platform.Authenticate(callback);
        }

        public string GetIdToken()
        {
            return platform.GetIdToken();
        }
    }
}
