using System;
using RewardedVideo;
using UnityEngine;

namespace RenriLia.Services
{
    /// <summary>
    /// Persistent singleton over the rewarded-video network: loads a video on request, shows it
    /// once loaded and passes its opened, rewarded and closed callbacks on as static events.
    /// </summary>
    public class AdsSystem : MonoBehaviour
    {
        public static AdsSystem instance;

        public static event Action OnVideoOpened;
        public static event Action OnVideoClosed;
        public static event Action OnVideoReward;

        private RewardedVideoAd rewardBasedVideo;

        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
                DontDestroyOnLoad(gameObject);

                rewardBasedVideo = new RewardedVideoAd();
                rewardBasedVideo.OnAdOpening += HandleVideoOpened;
                rewardBasedVideo.OnAdRewarded += HandleVideoRewarded;
                rewardBasedVideo.OnAdClosed += HandleVideoClosed;
            }
            else
            {
                DestroyImmediate(gameObject);
            }
        }

        /// <summary>
        /// A video that is already loaded is kept instead of being requested again.
        /// </summary>
        public void LoadRewardBasedAd()
        {
            if (!rewardBasedVideo.IsLoaded())
                rewardBasedVideo.LoadAd();
        }

        public bool RewardedBasedVideoIsLoaded()
        {
            return rewardBasedVideo.IsLoaded();
        }

        /// <summary>
        /// Does nothing while no video is loaded; a shown video has to be loaded again before the
        /// next show.
        /// </summary>
        public void ShowRewardBasedAd()
        {
            if (rewardBasedVideo.IsLoaded())
                rewardBasedVideo.Show();
        }

        private void HandleVideoOpened()
        {
            if (OnVideoOpened != null)
                OnVideoOpened();
        }

        private void HandleVideoRewarded()
        {
            if (OnVideoReward != null)
                OnVideoReward();
        }

        private void HandleVideoClosed()
        {
            if (OnVideoClosed != null)
                OnVideoClosed();
        }
    }
}
