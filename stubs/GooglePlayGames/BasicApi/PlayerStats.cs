// Stand-in for the Google Play Games plugin: PlayerStats, named by src/GooglePlayGames/IClientImpl.cs (nothing reads it).
namespace GooglePlayGames.BasicApi
{
    public class PlayerStats
    {
    }
}
