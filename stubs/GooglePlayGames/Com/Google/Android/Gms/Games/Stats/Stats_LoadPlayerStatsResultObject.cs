// Stand-in for the Google Play services Java API: Stats_LoadPlayerStatsResultObject, named by src/Com/.../Stats (nothing reads it).
namespace Com.Google.Android.Gms.Games.Stats
{
    public class Stats_LoadPlayerStatsResultObject
    {
    }
}
