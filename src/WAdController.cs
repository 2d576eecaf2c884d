/*
 * Decides when a rewarded ad may be shown, and sends play and init requests to a WAdMob component
 * that the static Instance property finds or creates. There are two cooldowns, rewind and refill.
 * Each is a last-watched timestamp that Init loads from PlayerPrefs and that SetRewindAdTime or
 * SetRefillAdTime writes back. IsRewindAdReady and IsRefillAdReady first check the matching
 * cooldown against WGameSettings, and only then ask the ad network whether an ad is loaded. PlayAd
 * stores the reward callback before asking the network to show the ad.
 */
using System;
using UnityEngine;

public class WAdController : MonoBehaviour
{
    /// <summary>
    /// Reward callback set by PlayAd and read by the ad-finished handlers in subclasses.
    /// </summary>
    protected System.Action actionToInvoke;

    private DateTime lastTimeRewindAdWatched;
    private DateTime lastTimeRefillAdWatched;

    /// <summary>
    /// These statics are shared by this class and every subclass, so one lock, one quit flag and
    /// one cached WAdMob serve all of them.
    /// </summary>
    private static object _lock = new object();
    private static bool applicationIsQuitting = false;

    private static WAdMob _instance;

    protected WAdController() { }

    public static WAdMob Instance
    {
        //DontDestroy
        get
        {
            // OnDestroy of any WAdController-derived component sets this flag; after that, no
            // lookup or creation happens and the property returns null.
            if (applicationIsQuitting)
            {
                return null;
            }

            lock (_lock)
            {
                

                if (_instance == null)
                {
                    _instance = (WAdMob)FindObjectOfType(typeof(WAdMob));

                    // If the scene holds more than one WAdMob, the first one found is kept and
                    // returned, and nothing new is created.
                    if (FindObjectsOfType(typeof(WAdMob)).Length > 1)
                    {
                        return _instance;
                    }
                    if (_instance == null)
                    {

                        // When no WAdMob exists, a new game object carrying one is created and
                        // marked to survive scene loads.
                        GameObject singleton = new GameObject();
                        _instance = singleton.AddComponent<WAdMob>();
                        singleton.name = "(singleton) " + typeof(WAdMob).ToString();

                        DontDestroyOnLoad(singleton);
                    }

                }

                return _instance;
            }
        }
    }

    public void OnDestroy()
    {
        // The flag is static, so destroying any instance stops Instance from returning an object
        // for the rest of the run.
        applicationIsQuitting = true;
    }

    private bool IsReady()
    {
        if (Instance.IsAdReady())
        {
            return true;
        }

        return false;
    }

    public void PlayAd(Action actionToInvoke)
    {
        this.actionToInvoke = actionToInvoke;

        Instance.ShowAd();
    }

    public void Init()
    {
        // Timestamps must be loaded before the readiness checks. Unloaded fields hold
        // default(DateTime), which equals DateTime.MinValue, so every cooldown counts as passed.
        LoadAdWatchedDate();

        Instance.InitAdNetwork();
    }

    private void LoadAdWatchedDate()
    {
        // A missing key defaults to the string of DateTime.MinValue, which means never watched.
        lastTimeRewindAdWatched = ConvertDateTimeFromString(PlayerPrefs.GetString("pref_adRewindAd", DateTime.MinValue.ToString()));
        lastTimeRefillAdWatched = ConvertDateTimeFromString(PlayerPrefs.GetString("pref_adRefillAd", DateTime.MinValue.ToString()));
    }

    private DateTime ConvertDateTimeFromString(string dateTime)
    {
        try
        {
            // Parsing uses the current culture, matching the ToString used when saving. Any parse
            // failure is logged and treated as MinValue, so the cooldown counts as passed.
            return Convert.ToDateTime(dateTime);
        }
        catch
        {
            WDebug.LogError("ADS: Unable to convert dateTime");
            return DateTime.MinValue;
        }
    }

    private void SaveAdWatchedDate()
    {
        try
        {
            PlayerPrefs.SetString("pref_adRewindAd", lastTimeRewindAdWatched.ToString());
            PlayerPrefs.SetString("pref_adRefillAd", lastTimeRefillAdWatched.ToString());
            PlayerPrefs.Save();
        }
        catch
        {
            WDebug.LogError("ADS: Unable to save last ads watched dateTime");
        }
    }

    private bool IsRewindAdTimePassed()
    {
        // Example: with adRewindTime 300 and the ad last watched 200 seconds ago, 200 > 300 is
        // false, so the rewind ad is not ready. At exactly 300 seconds it is still not ready.
        System.TimeSpan diff = DateTime.Now - GetLastTimeRewindAdWatched();
        double time = diff.TotalSeconds;

        if (time > WGameSettings.adRewindTime)
        {
            return true;
        }

        return false;
    }

    private DateTime GetLastTimeRewindAdWatched()
    {
        return lastTimeRewindAdWatched;
    }

    private bool IsRefillAdTimePased()
    {
        System.TimeSpan diff = DateTime.Now - GetLastTimeRefillAdWatched();
        double time = diff.TotalSeconds;

        // Uses the same strict greater-than comparison as the rewind cooldown, but against
        // adLifeTime.
        if (time > WGameSettings.adLifeTime)
        {
            return true;
        }

        return false;
    }

    private DateTime GetLastTimeRefillAdWatched()
    {
        return lastTimeRefillAdWatched;
    }

    public void SetRewindAdTime()
    {
        // Uses local time, as the cooldown checks do, and saves both timestamps together.
        lastTimeRewindAdWatched = DateTime.Now;
        SaveAdWatchedDate();
    }

    public void SetRefillAdTime()
    {
        lastTimeRefillAdWatched = DateTime.Now;
        SaveAdWatchedDate();
    }

    public bool IsRefillAdReady()
    {
        // The cooldown is checked first, so the ad network is queried only once the wait has
        // elapsed.
        if (IsRefillAdTimePased())
        {
            return IsReady();
        }

        return false;
    }

    public bool IsRewindAdReady()
    {
        if (IsRewindAdTimePassed())
        {
            return IsReady();
        }

        return false;
    }
}
