/*
 * Token client contract: the Set and Add members take request options such as web client id,
 * account name and OAuth scopes, FetchTokens reports through an int callback, and the Get members
 * return strings.
 */
using System;
using GooglePlayGames.Native.PInvoke;

namespace GooglePlayGames
{
    internal interface TokenClient
    {
        string GetEmail();

        string GetAuthCode();

        string GetIdToken();

        void GetAnotherServerAuthCode(bool reAuthenticateIfNeeded, 
            Action<string> callback);

        void Signout();

        void SetRequestAuthCode(bool flag, bool forceRefresh);

        void SetRequestEmail(bool flag);

        void SetRequestIdToken(bool flag);

        void SetWebClientId(string webClientId);

        void SetAccountName(string accountName);

        void AddOauthScopes(string[] scopes);

        void SetHidePopups(bool flag);

        bool NeedsToRun();

        void FetchTokens(Action<int> callback);
    }
}
