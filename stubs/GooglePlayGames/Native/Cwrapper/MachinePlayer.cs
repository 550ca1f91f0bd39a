// Stand-in for the Google Play Games plugin's native layer: the signed-in account is the player of this
// machine (its user and machine names), with a stable player id derived from them.
using System;
using System.Security.Cryptography;
using System.Text;

namespace GooglePlayGames.Native.Cwrapper
{
    internal static class MachinePlayer
    {
        internal static string Name
        {
            get { return string.IsNullOrEmpty(Environment.UserName) ? "player" : Environment.UserName; }
        }

        internal static string Id
        {
            get
            {
                byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes("play-games:" + Name + "@" + Environment.MachineName));
                return "g" + BitConverter.ToUInt64(hash, 0).ToString("D20");
            }
        }
    }
}
