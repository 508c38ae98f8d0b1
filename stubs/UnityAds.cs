// Stand-in for the Unity Ads SDK (UnityEngine.Advertisements): only what Unity_MobileAds calls. An ad is
// ready once the SDK is initialized and while Ready is on (the host's and tests' switch); a shown video
// plays to its end, so a rewarded show reports Finished.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        static bool initialized;
        public static bool Ready;

        static Advertisement() { Reset(); }

        internal static void Reset()
        {
            initialized = false;
            Ready = true;
        }

        public static void Initialize(string gameId, bool testMode)
        {
            initialized = true;
            Debug.Log("Unity Ads: initialized " + gameId);
        }

        public static bool IsReady() { return initialized && Ready; }
        public static bool IsReady(string placementId) { return IsReady(); }
        public static void Show() { Debug.Log("Unity Ads: interstitial shown"); }

        public static void Show(string placementId, ShowOptions options)
        {
            Debug.Log("Unity Ads: " + placementId + " shown");
            options.resultCallback(IsReady() ? ShowResult.Finished : ShowResult.Failed);
        }
    }
}
