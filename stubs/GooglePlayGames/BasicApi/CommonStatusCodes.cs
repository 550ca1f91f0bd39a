// Stand-in for the Google Play Games plugin: CommonStatusCodes, named by src/GooglePlayGames/IClientImpl.cs.
namespace GooglePlayGames.BasicApi
{
    public enum CommonStatusCodes
    {
        Success = 0
    }
}
