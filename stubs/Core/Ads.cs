// Plain stand-in for the ad service: a rewarded ad is available unless the host says not. Showing one
// covers the app as a real ad does (pause, then resume) and reports it watched; nothing is shown.
using System;
using UnityEngine;

namespace Core.Ads
{
    public static class AdEvents
    {
        public static event Action<bool> RewardAdAvailability;
        public static event Action AdStartedShow;
        public static event Action AdShown;
        public static event Action CrossPromotionAdStartedShow;
        public static event Action CrossPromotionAdShown;

        internal static void SendRewardAdAvailability(bool available) => RewardAdAvailability?.Invoke(available);
        internal static void SendAdStartedShow() => AdStartedShow?.Invoke();
        internal static void SendAdShown() => AdShown?.Invoke();
    }

    public class AdsManager
    {
        public enum VideoResult
        {
            Finished,
            Failed,
            FailedNoInternet
        }

        public static AdsManager Instance { get; } = new AdsManager();

        bool m_rewardAdAvailable = true;

        /// <summary>
        /// The host's say on whether the ad network has a rewarded ad ready.
        /// </summary>
        public void SetRewardAdAvailable(bool available)
        {
            if (available != m_rewardAdAvailable)
            {
                m_rewardAdAvailable = available;
                AdEvents.SendRewardAdAvailability(available);
            }
        }

        public bool CanShowUserRequestedAd(string placement) => m_rewardAdAvailable;

        public void ShowUserRequestedAd(Action<VideoResult> callback, string placement)
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                callback(VideoResult.FailedNoInternet);
            }
            else if (!m_rewardAdAvailable)
            {
                callback(VideoResult.Failed);
            }
            else
            {
                AdEvents.SendAdStartedShow();
                Host.Pause(true);
                Host.Pause(false);
                AdEvents.SendAdShown();
                callback(VideoResult.Finished);
            }
        }
    }
}
