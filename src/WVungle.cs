/*
 * Vungle backend for the ad controller. InitAdNetwork initializes the SDK and subscribes a
 * finished-event handler, which runs the inherited reward callback and logs how much of the ad was
 * watched. Readiness is whatever Vungle.isAdvertAvailable reports.
 */
using UnityEngine;
using System.Collections.Generic;

public class WVungle : WAdController, WIAds
{
    public void ShowAd()
    {
        Dictionary<string, object> options = new Dictionary<string, object>();
        Vungle.playAdWithOptions(options);
    }

    public void InitAdNetwork()
    {
        Vungle.init("Test_Android", "Test_iOS", "YOUR_VUNGLE_APP_ID");

        Vungle.onAdFinishedEvent += onAdVungleFinishedEvent;
    }

    //onAdVungleFinishedEvent
    void onAdVungleFinishedEvent(AdFinishedEventArgs arg)
    {
        // Runs on every finished event, whether or not IsCompletedView is true.
        actionToInvoke.Invoke();

        string outputInfo = ("onAdFinishedEvent. watched: " + arg.TimeWatched
            + ", length: " + arg.TotalDuration
            + ", isCompletedView: " + arg.IsCompletedView);
        WDebug.Log(outputInfo);
    }

    public bool IsAdReady()
    {
        return IsServiceReady();
    }

    public bool IsServiceReady()
    {
        return Vungle.isAdvertAvailable();
    }
}
