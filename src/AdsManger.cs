/*
 * Awake registers this behaviour for the SDK's rewarded-video callbacks, and the show and isLoaded
 * wrappers each pass a fixed ad type. The finish callback pays only a screen whose reward flag is
 * set, and clears that flag before paying so one video pays once.
 */
using UnityEngine;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;

/// <summary>
/// Shows the ad network's banner, interstitials and rewarded videos. A rewarded video that ends pays
/// the screen that asked for it.
/// </summary>
public class AdsManger : MonoBehaviour, IRewardedVideoAdListener {

    void Awake () {
        Appodeal.setRewardedVideoCallbacks(this);
    }

    public void showBanner() {
        Appodeal.show(Appodeal.BANNER_BOTTOM);
    }
    public bool isIntCached() {
        return Appodeal.isLoaded(Appodeal.INTERSTITIAL);
    }
    public void showInterstitial() {
        Appodeal.show(Appodeal.INTERSTITIAL);
    }
    public bool isVideoCached() {
        return Appodeal.isLoaded(Appodeal.REWARDED_VIDEO);
    }
    public void showRewardedVideo() {
        Appodeal.show(Appodeal.REWARDED_VIDEO);
    }

    public void onRewardedVideoFinished(double amount, string name) {
        // Both screens are looked up on every callback. Either may be absent from the scene, and
        // if both flags are set, both are paid.
        Manger Manger = FindObjectOfType<Manger>();
        DailyPrize DailyPrize = FindObjectOfType<DailyPrize>();
        if (Manger && Manger.RewardStart) {
            Manger.RewardStart = false;
            Manger.FinshReward();
        }
        if (DailyPrize && DailyPrize.StartReward) {
            DailyPrize.StartReward = false;
            DailyPrize.GetDoubleCoins();
        }
    }
}
