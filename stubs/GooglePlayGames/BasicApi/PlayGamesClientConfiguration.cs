// Stand-in for the Google Play Games plugin: PlayGamesClientConfiguration and its Builder, written from the game's calls.
namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        internal bool IsRequestingIdToken;

        public class Builder
        {
            bool requestIdToken;

            public Builder RequestIdToken()
            {
                requestIdToken = true;
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                var configuration = new PlayGamesClientConfiguration();
                configuration.IsRequestingIdToken = requestIdToken;
                return configuration;
            }
        }
    }
}
