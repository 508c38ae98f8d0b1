// Stand-in for the Chartboost SDK, only as far as Chartboost_MobileAds calls it. Its ads are cached while
// Ready is on (the host's and tests' switch); a shown rewarded video plays to its end and reports it
// through didCompleteRewardedVideo.
using System;
using UnityEngine;

namespace ChartboostSDK
{
    public static class Chartboost
    {
        public static bool Ready;
        public static event Action didCompleteRewardedVideo;

        static Chartboost() { Reset(); }

        internal static void Reset()
        {
            Ready = true;
            didCompleteRewardedVideo = null;
        }

        public static bool hasRewardedVideo() { return Ready; }
        public static bool hasInterstitial() { return Ready; }
        public static void showInterstitial() { Debug.Log("Chartboost: interstitial shown"); }

        public static void showRewardedVideo()
        {
            Debug.Log("Chartboost: rewarded video shown");
            if (Ready && didCompleteRewardedVideo != null) didCompleteRewardedVideo();
        }
    }
}
