/*
 * Unity Ads backend for the ad controller; it uses the "rewardedVideo" placement for both
 * readiness and display. InitAdNetwork initializes with the Android game ID constant. ShowAd
 * attaches AdCallbackhandler, which runs the inherited reward callback only when the ad finished;
 * skipped or failed results are only logged.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class WAdMob : WAdController, WIAds
{
    private const string unityAdsGoogle = "YOUR_UNITY_ADS_ANDROID_GAME_ID";
    private const string unityAdsIOS = "YOUR_UNITY_ADS_IOS_GAME_ID";

    public void InitAdNetwork()
    {
        Advertisement.Initialize(unityAdsGoogle);
        return;
    }

    public bool IsAdReady()
    {
        if (Advertisement.IsReady("rewardedVideo"))
        {
            return true;
        }

        return false;
    }

    public void ShowAd()
    {
        ShowOptions options = new ShowOptions();
        options.resultCallback = AdCallbackhandler;

        // If no ad is ready, nothing is shown and the callback never fires, so no reward is
        // granted.
        if (Advertisement.IsReady("rewardedVideo"))
        {
            Advertisement.Show("rewardedVideo", options);
        }
    }

    void AdCallbackhandler(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                {
                    WDebug.Log("Ad Finished. Rewarding player...");
                    // A null callback, as when PlayAd never set one on this component, is skipped.
                    if (actionToInvoke != null)
                    {
                        actionToInvoke.Invoke();
                    }

                    break;
                }

            case ShowResult.Skipped:
                {
                    WDebug.Log("Ad skipped. Son, I am dissapointed in you");
                    break;
                }

            case ShowResult.Failed:
                {
                    WDebug.Log("I swear this has never happened to me before");
                    break;
                }
        }
    }
}
