/*
 * Second analytics backend registered by the controller. Every event method has an empty body, so
 * events dispatched here are received and dropped. The platform check returns true, so the
 * controller still calls each one.
 */
using System.Collections.Generic;

public class WAnalyticsUnity : WIAnalytics {

    public void EvAppLoaded(Dictionary<string, object> dictionary)
    {
    }

    public void EvFirstGoldSpend(Dictionary<string, object> dictionary)
    {
    }

    public void EvGoldSpend(Dictionary<string, object> dictionary)
    {
    }

    public void EvFirstInAppPurchase(Dictionary<string, object> dictionary)
    {
    }

    public void EvInAppPurchase(Dictionary<string, object> dictionary)
    {
    }

    public void EvLevelStart(Dictionary<string, object> dictionary)
    {
    }

    public void EvLevelPlayed(Dictionary<string, object> dictionary)
    {
    }

    public void EvBoosterUse(Dictionary<string, object> dictionary)
    {
    }

    public void EvAdWatched(Dictionary<string, object> dictionary)
    {
    }

    public void EvRefill(Dictionary<string, object> dictionary)
    {
    }

    public void EvRewind(Dictionary<string, object> dictionary)
    {
    }

    public void EvGardenUpgrade(Dictionary<string, object> dictionary)
    {
    }

    public void EvQuestComplete(Dictionary<string, object> dictionary)
    {
    }

    public void EvNotEnoughPoints(Dictionary<string, object> dictionary)
    {
    }

    /// <summary>
    /// Returning true keeps this backend in every dispatch loop.
    /// </summary>
    public bool IsCurrentPlatformSupported()
    {
        return true;
    }
}
