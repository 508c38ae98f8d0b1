// Stand-in for the Google Mobile Ads (AdMob) SDK, only as far as Google_MobileAds calls it. Its ads are
// loaded while MobileAds.Ready is on (the host's and tests' switch); a shown rewarded video plays to its
// end and pays through OnAdRewarded.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static bool Ready;

        static MobileAds() { Reset(); }
        internal static void Reset() { Ready = true; }
    }

    public class Reward : EventArgs { }

    public class InterstitialAd
    {
        public InterstitialAd(string adUnitId) { }
        public bool IsLoaded() { return MobileAds.Ready; }
        public void Show() { Debug.Log("AdMob: interstitial shown"); }
    }

    public class BannerView
    {
        public BannerView(string adUnitId) { }
        public void Show() { Debug.Log("AdMob: banner shown"); }
        public void Hide() { Debug.Log("AdMob: banner hidden"); }
    }

    public class RewardBasedVideoAd
    {
        public event EventHandler<Reward> OnAdRewarded;
        public RewardBasedVideoAd(string adUnitId) { }
        public bool IsLoaded() { return MobileAds.Ready; }

        public void Show()
        {
            Debug.Log("AdMob: rewarded video shown");
            if (IsLoaded() && OnAdRewarded != null) OnAdRewarded(this, new Reward());
        }
    }
}
