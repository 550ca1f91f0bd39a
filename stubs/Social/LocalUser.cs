// Stand-in for the Unity engine: the default social platform's local user, until a platform (Play Games)
// is activated. Authenticating signs in the player of this machine (its user and machine names).
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine.SocialPlatforms
{
    internal class LocalUser : ILocalUser
    {
        public bool authenticated { get; private set; }

        public string id { get; private set; }

        public string userName { get; private set; }

        public void Authenticate(Action<bool> callback)
        {
            string player = Environment.UserName + "@" + Environment.MachineName;
            byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes("local:" + player));
            id = Convert.ToHexString(hash, 0, 8).ToLowerInvariant();
            userName = Environment.UserName;
            authenticated = true;
            if (callback != null)
                callback(true);
        }
    }
}
