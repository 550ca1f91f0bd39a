/*
 * Describes player statistics and how they are requested. PlayerStats is a set of getters, with
 * counts as int and averages, percentiles and probabilities as float. Stats.loadPlayerStats takes
 * a GoogleApiClient and a flag and returns a PendingResult.
 */
namespace Com.Google.Android.Gms.Games.Stats
{
    #region PlayerStats
    public interface PlayerStats
    {
        float getAverageSessionLength();

        float getChurnProbability();

        int getDaysSinceLastPlayed();

        int getNumberOfPurchases();

        int getNumberOfSessions();

        float getSessionPercentile();

        float getSpendPercentile();

        float getSpendProbability();

        float getHighSpenderProbability();

        float getTotalSpendNext28Days();
    }
    #endregion
    #region Stats
    public interface Stats
    {
        /// <summary>
        /// The PendingResult is typed on Stats_LoadPlayerStatsResultObject, not on the
        /// Stats_LoadPlayerStatsResult interface declared below.
        /// </summary>
        global::Com.Google.Android.Gms.Common.Api.PendingResult<global::Com.Google.Android.Gms.Games.Stats.Stats_LoadPlayerStatsResultObject> loadPlayerStats(global::Com.Google.Android.Gms.Common.Api.GoogleApiClient arg_GoogleApiClient_1, bool arg_bool_2);
    }
    #endregion
    #region Stats_LoadPlayerStatsResult
    /// <summary>
    /// Inherits getStatus from Result and adds getPlayerStats.
    /// </summary>
    public interface Stats_LoadPlayerStatsResult : global::Com.Google.Android.Gms.Common.Api.Result
    {
        global::Com.Google.Android.Gms.Games.Stats.PlayerStats getPlayerStats();
    }
    #endregion
}
