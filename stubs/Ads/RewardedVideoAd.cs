// Stand-in for the rewarded-video ad network: a requested video loads at once, and showing it opens, rewards and closes it in turn; no network, no money.
using System;

namespace RewardedVideo
{
    /// <summary>
    /// One rewarded video slot: LoadAd fills it, Show plays the loaded video and empties it again.
    /// </summary>
    public class RewardedVideoAd
    {
        public event Action OnAdLoaded;
        public event Action OnAdOpening;
        public event Action OnAdRewarded;
        public event Action OnAdClosed;

        private bool loaded;

        public void LoadAd()
        {
            loaded = true;
            if (OnAdLoaded != null)
                OnAdLoaded();
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        /// <summary>
        /// Plays the video to its end: opened, rewarded, closed. Without a loaded video it does nothing.
        /// </summary>
        public void Show()
        {
            if (!loaded)
                return;

            loaded = false;
            if (OnAdOpening != null)
                OnAdOpening();
            if (OnAdRewarded != null)
                OnAdRewarded();
            if (OnAdClosed != null)
                OnAdClosed();
        }
    }
}
