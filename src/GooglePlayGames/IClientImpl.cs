/*
 * Platform client hooks: build a PlatformConfiguration from client config, supply a TokenClient,
 * and, given a native api client IntPtr, fetch player stats through a callback or set popup
 * Gravity.
 */
using System;
using GooglePlayGames.BasicApi;
using GooglePlayGames.OurUtils;
using GooglePlayGames.Native.PInvoke;
using GooglePlayGames.Native;
using Google.Developers;

namespace GooglePlayGames
{
    internal interface IClientImpl
    {
        PlatformConfiguration CreatePlatformConfiguration(PlayGamesClientConfiguration clientConfig);

        TokenClient CreateTokenClient(bool reset);
        
        void GetPlayerStats(IntPtr apiClientPtr, Action<CommonStatusCodes, PlayerStats> callback);

        void SetGravityForPopups(IntPtr apiClient, Gravity gravity);
    }
}
