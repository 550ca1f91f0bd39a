// Stand-in for Google's sign-in: the ID token issued for a player, the same every time for the same player.
using System;
using System.Security.Cryptography;
using System.Text;

namespace Google.Developers
{
    internal static class IdTokenIssuer
    {
        internal static string Issue(string playerId)
        {
            byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes("id-token:" + playerId));
            return "gpg." + playerId + "." + Convert.ToHexString(hash).ToLowerInvariant();
        }
    }
}
