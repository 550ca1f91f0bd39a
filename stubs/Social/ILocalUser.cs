// Stand-in for the Unity engine: UnityEngine.SocialPlatforms ILocalUser, written from the game's calls.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }

        string id { get; }

        string userName { get; }

        void Authenticate(Action<bool> callback);
    }
}
