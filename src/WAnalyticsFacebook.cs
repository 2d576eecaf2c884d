/*
 * Analytics backend that logs each event through WSingletoneFacebook.Instance.EventLog. It uses
 * the matching WAnalyticsController.Events name as the event name, 0 as the value and the
 * controller's dictionary as the parameters. EvAppLoaded has an empty body and sends nothing. The
 * platform check always returns true, so the controller forwards every event here.
 */
using System.Collections.Generic;
using UnityEngine.Purchasing;
using static WAnalyticsController;

public class WAnalyticsFacebook : WIAnalytics {

    public void EvAppLoaded(Dictionary<string, object> dictionary )
    {

    }

    public void EvFirstGoldSpend(Dictionary<string, object> dictionary)
    {
      // The enum's ToString gives the member name, here "EvFirstGoldSpend". The numeric value
      // argument is 0 for every event in this class.
      WSingletoneFacebook.Instance.EventLog(WAnalyticsController.Events.EvFirstGoldSpend.ToString(), 0, dictionary);
    }

    public void EvGoldSpend(Dictionary<string, object> dictionary)
    {
      // The dictionary is passed on as received; this class adds no keys of its own.
      WSingletoneFacebook.Instance.EventLog(WAnalyticsController.Events.EvGoldSpend.ToString(), 0, dictionary);
    }
    public void EvFirstInAppPurchase(Dictionary<string, object> dictionary)
    {
      WSingletoneFacebook.Instance.EventLog(WAnalyticsController.Events.EvFirstInAppPurchase.ToString(), 0, dictionary);
    }
    public void EvInAppPurchase(Dictionary<string, object> dictionary)
    {
      WSingletoneFacebook.Instance.EventLog(WAnalyticsController.Events.EvInAppPurchase.ToString(), 0, dictionary);
    }

    public void EvLevelStart(Dictionary<string, object> dictionary)
    {
      // The level-start dictionary carries lvl and lives as built by the controller.
      WSingletoneFacebook.Instance.EventLog(WAnalyticsController.Events.EvLevelStart.ToString(), 0, dictionary);
    }

    public void EvLevelPlayed(Dictionary<string, object> dictionary)
    {
      WSingletoneFacebook.Instance.EventLog(WAnalyticsController.Events.EvLevelPlayed.ToString(), 0, dictionary);
    }

    public void EvBoosterUse(Dictionary<string, object> dictionary)
    {
      WSingletoneFacebook.Instance.EventLog(WAnalyticsController.Events.EvBoosterUse.ToString(), 0, dictionary);
    }

    public void EvAdWatched(Dictionary<string, object> dictionary)
    {
      WSingletoneFacebook.Instance.EventLog(WAnalyticsController.Events.EvAdWatched.ToString(), 0, dictionary);
    }

    public void EvRefill(Dictionary<string, object> dictionary)
    {
      WSingletoneFacebook.Instance.EventLog(WAnalyticsController.Events.EvRefill.ToString(), 0, dictionary);
    }

    public void EvRewind(Dictionary<string, object> dictionary)
    {
      WSingletoneFacebook.Instance.EventLog(WAnalyticsController.Events.EvRewind.ToString(), 0, dictionary);
    }

    public void EvGardenUpgrade(Dictionary<string, object> dictionary)
    {
      WSingletoneFacebook.Instance.EventLog(WAnalyticsController.Events.EvGardenUpgrade.ToString(), 0, dictionary);
    }

    public void EvQuestComplete(Dictionary<string, object> dictionary)
    {
      WSingletoneFacebook.Instance.EventLog(WAnalyticsController.Events.EvQuestComplete.ToString(), 0, dictionary);
    }

    public void EvNotEnoughPoints(Dictionary<string, object> dictionary)
    {
      WSingletoneFacebook.Instance.EventLog(WAnalyticsController.Events.EvNotEnoughPoints.ToString(), 0, dictionary);
    }

    /// <summary>
    /// Always true, so this backend is never filtered out by platform.
    /// </summary>
    public bool IsCurrentPlatformSupported()
    {
        return true;
    }
}
