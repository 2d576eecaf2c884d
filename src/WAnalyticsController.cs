/*
 * Sends game events out to analytics backends. Each public Ev method builds a dictionary of named
 * parameters, often adding the current count of WPlayer level scores under "lvl". It passes that
 * same dictionary to every backend in AnalyticsList whose IsCurrentPlatformSupported returns true.
 * Backends are registered in Start, so events raised before Start reach none of them. The static
 * Instance property finds or creates one persistent controller.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

public class WAnalyticsController : MonoBehaviour {

    /// <summary>
    /// The enum names double as event names: the Facebook backend logs each member's ToString as
    /// the event name, so renaming a member changes the reported event.
    /// </summary>
    public enum Events
    {
        EvAppLoaded,
        EvFirstGoldSpend,
        EvGoldSpend,
        EvFirstInAppPurchase,
        EvInAppPurchase,
        EvLevelStart,
        EvLevelPlayed,
        EvBoosterUse,
        EvAdWatched,
        EvRefill,
        EvRewind,
        EvGardenUpgrade,
        EvQuestComplete,
        EvNotEnoughPoints,
    }

    /// <summary>
    /// Filled once in Start; the order of insertion is the order in which backends receive each
    /// event.
    /// </summary>
    List<WIAnalytics> AnalyticsList = new List<WIAnalytics>();

    void Start () {
        // Facebook is added first, then Unity; both report their platform as supported.
        AnalyticsList.Add(new WAnalyticsFacebook());
        AnalyticsList.Add(new WAnalyticsUnity());
    }

    public void EvAppLoaded()
    {
        // The hour comes from local device time, 0 to 23.
        var dictionary = new Dictionary<string, object>
        {
            { "hourOfDay", DateTime.Now.Hour }
        };

        foreach (WIAnalytics analytics in AnalyticsList)
        {
            // Checked on every event, not once at registration.
            if (analytics.IsCurrentPlatformSupported())
            {
                analytics.EvAppLoaded(dictionary);
            }
        }
    }

    public void EvFirstGoldSpend(int goldAmount, string product)
    {
        // Key names reach the backends unchanged.
        var dictionary = new Dictionary<string, object>
        {
            { "itemBought", product },
            { "goldAmount", goldAmount },
            { "lvl", WPlayer.GetLevelScores().Count }
        };

        foreach (WIAnalytics analytics in AnalyticsList)
        {
            if (analytics.IsCurrentPlatformSupported())
            {
                analytics.EvFirstGoldSpend(dictionary);
            }
        }
    }

    public void EvGoldSpend(int goldAmount, string product, bool isFirst)
    {
        // Booleans are sent as the strings "True" or "False" via bool.ToString.
        var dictionary = new Dictionary<string, object>
        {
            { "isfirst", isFirst.ToString() },
            { "itemBought", product },
            { "lvl", WPlayer.GetLevelScores().Count }
        };

        foreach (WIAnalytics analytics in AnalyticsList)
        {
            if (analytics.IsCurrentPlatformSupported())
            {
                analytics.EvGoldSpend(dictionary);
            }
        }
    }

    public void EvFirstInAppPurchase(int goldAmount, string package, string openedFrom)
    {
        var dictionary = new Dictionary<string, object>
        {
            { "openedFrom", openedFrom },
            { "package", package },
            { "lvl", WPlayer.GetLevelScores().Count },
            { "goldAmount", goldAmount },
            { "goldInventory", goldAmount}
        };

        foreach (WIAnalytics analytics in AnalyticsList)
        {
            if (analytics.IsCurrentPlatformSupported())
            {
                analytics.EvFirstInAppPurchase(dictionary);
            }
        }
    }

    /// <summary>
    /// Same parameters as EvFirstInAppPurchase, plus isfirst as a string.
    /// </summary>
    public void EvInAppPurchase(int goldAmount, string package, string openedFrom, bool isFirst)
    {
        var dictionary = new Dictionary<string, object>
        {
            { "openedFrom", openedFrom },
            { "package", package },
            { "lvl", WPlayer.GetLevelScores().Count },
            { "goldAmount", goldAmount },
            { "goldInventory", goldAmount},
            { "isfirst", isFirst.ToString() }
        };

        foreach (WIAnalytics analytics in AnalyticsList)
        {
            if (analytics.IsCurrentPlatformSupported())
            {
                analytics.EvInAppPurchase(dictionary);
            }
        }
    }

    public void EvLevelStart(int lvlNum)
    {
        // Here lvl is the lvlNum argument, not the score count, and lives is read from WPlayer at
        // send time.
        var dictionary = new Dictionary<string, object>
        {
            { "lvl", lvlNum},
            { "lives", WPlayer.GetPlayerLives()}
        };

        foreach (WIAnalytics analytics in AnalyticsList)
        {
            if (analytics.IsCurrentPlatformSupported())
            {
                analytics.EvLevelStart(dictionary);
            }
        }
    }

    public void EvLevelPlayed(int lvlNum, bool passed)
    {
        // A passed value of true is sent as "True".
        var dictionary = new Dictionary<string, object>
        {
            { "lvl", lvlNum},
            { "passed", passed.ToString() }
        };

        foreach (WIAnalytics analytics in AnalyticsList)
        {
            if (analytics.IsCurrentPlatformSupported())
            {
                analytics.EvLevelPlayed(dictionary);
            }
        }
    }

    public void EvBoosterUse(int booster, int levelPlayed)
    {
        // Booster and level are passed through as the integers given.
        var dictionary = new Dictionary<string, object>
        {
            { "boosterNumber", booster},
            { "lvl", levelPlayed}
        };

        foreach (WIAnalytics analytics in AnalyticsList)
        {
            if (analytics.IsCurrentPlatformSupported())
            {
                analytics.EvBoosterUse(dictionary);
            }
        }
    }

    public void EvAdWatched(string place, int lvlPlayed = 0)
    {
        // The key is spelled "opendFrom" here, unlike openedFrom in the purchase events. lvlPlayed
        // is 0 when the caller omits it.
        var dictionary = new Dictionary<string, object>
        {
            { "opendFrom", place },
            { "lvlPlayed", lvlPlayed },
            { "lvl", WPlayer.GetLevelScores().Count}
        };

        foreach (WIAnalytics analytics in AnalyticsList)
        {
            if (analytics.IsCurrentPlatformSupported())
            {
                analytics.EvAdWatched(dictionary);
            }
        }
    }

    public void EvRefill(string type)
    {
        // Gold is the WPlayer balance at the moment of the event.
        var dictionary = new Dictionary<string, object>
        {
            { "type", type},
            { "lvl", WPlayer.GetLevelScores().Count},
            { "gold", WPlayer.GetPlayerGold()}
        };

        foreach (WIAnalytics analytics in AnalyticsList)
        {
            if (analytics.IsCurrentPlatformSupported())
            {
                analytics.EvRefill(dictionary);
            }
        }
    }

    public void EvRewind(string type)
    {
        // lvlPlayed is read from WMetaData.currentLevel at send time.
        var dictionary = new Dictionary<string, object>
        {
            { "type", type},
            { "lvl", WPlayer.GetLevelScores().Count},
            { "lvlPlayed", WMetaData.currentLevel},
            { "gold", WPlayer.GetPlayerGold()}
        };

        foreach (WIAnalytics analytics in AnalyticsList)
        {
            if (analytics.IsCurrentPlatformSupported())
            {
                analytics.EvRewind(dictionary);
            }
        }
    }

    public void EvGardenUpgrade(string element, int upgradeLvl, bool isPay)
    {
        // The keys are lowercase, and ispay is sent as the string form of the bool.
        var dictionary = new Dictionary<string, object>
        {
            { "element", element},
            { "upgradelvl", upgradeLvl},
            { "ispay", isPay.ToString()}
        };

        foreach (WIAnalytics analytics in AnalyticsList)
        {
            if (analytics.IsCurrentPlatformSupported())
            {
                analytics.EvGardenUpgrade(dictionary);
            }
        }
    }

    public void EvQuestComplete(string quest)
    {
        // The quest string is sent under the key questnumber.
        var dictionary = new Dictionary<string, object>
        {
            { "questnumber", quest},
            { "lvl", WPlayer.GetLevelScores().Count}
        };

        foreach (WIAnalytics analytics in AnalyticsList)
        {
            if (analytics.IsCurrentPlatformSupported())
            {
                analytics.EvQuestComplete(dictionary);
            }
        }
    }

    public void EvNotEnoughPoints(int lvlNum)
    {
        // Only one parameter is sent: lvl, from the level-score count.
        var dictionary = new Dictionary<string, object>
        {
            { "lvl", WPlayer.GetLevelScores().Count}
        };

        foreach (WIAnalytics analytics in AnalyticsList)
        {
            if (analytics.IsCurrentPlatformSupported())
            {
                analytics.EvNotEnoughPoints(dictionary);
            }
        }
    }

    #region Singletone
    //====================================SINGLETONES STUFF

  private static object _lock = new object();
  /// <summary>
  /// Static quit flag and cached instance, belonging to this class alone.
  /// </summary>
  private static bool applicationIsQuitting = false;

  private static WAnalyticsController _instance;

  //Pivate constructor to prevent object instantiation
  protected WAnalyticsController() { }

  /// <summary>
  /// Same lookup as the ad controller: the cached instance, else the first one in the scene, else a
  /// new persistent game object.
  /// </summary>
  public static WAnalyticsController Instance
  {
    //DontDestroy
    get
    {
      // Returns null once OnDestroy has run on any controller.
      if (applicationIsQuitting)
      {
        return null;
      }

      lock (_lock)
      {
        if (_instance == null)
        {
          _instance = (WAnalyticsController)FindObjectOfType(typeof(WAnalyticsController));

          // When duplicates exist, the first one found is returned, and nothing is created or
          // destroyed.
          if (FindObjectsOfType(typeof(WAnalyticsController)).Length > 1)
          {
            return _instance;
          }

          if (_instance == null)
          {
            GameObject singleton = new GameObject();
            _instance = singleton.AddComponent<WAnalyticsController>();
            singleton.name = "(singleton) " + typeof(WAnalyticsController).ToString();

            // The created object survives scene loads.
            DontDestroyOnLoad(singleton);
          }
        }

        return _instance;
      }
    }
  }

  public void OnDestroy()
  {
    // After this, Instance returns null for the rest of the run, even if another controller
    // remains.
    applicationIsQuitting = true;
  }

  #endregion Singletone
}
