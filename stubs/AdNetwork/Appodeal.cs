// Stand-in for the Appodeal ad network: every ad is loaded, a rewarded video counts as watched to the
// end (its listener hears so at once), and what is shown is only logged.
using AppodealAds.Unity.Common;
using UnityEngine;

namespace AppodealAds.Unity.Common
{
    public interface IRewardedVideoAdListener
    {
        void onRewardedVideoFinished(double amount, string name);
    }
}

namespace AppodealAds.Unity.Api
{
    public static class Appodeal
    {
        public const int INTERSTITIAL = 3;
        public const int BANNER_BOTTOM = 8;
        public const int REWARDED_VIDEO = 128;
        static IRewardedVideoAdListener rewardedListener;

        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener) { rewardedListener = listener; }
        public static bool isLoaded(int adTypes) => true;
        public static bool show(int adTypes)
        {
            Debug.Log("Ad shown: " + (adTypes == BANNER_BOTTOM ? "banner" : adTypes == INTERSTITIAL ? "interstitial" : "rewarded video"));
            if (adTypes == REWARDED_VIDEO) rewardedListener?.onRewardedVideoFinished(1, "coins");
            return true;
        }
    }
}
