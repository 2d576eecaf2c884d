/*
 * Loads and saves the player record. A JSON copy is kept in PlayerPrefs under "userData", and
 * chosen fields are synced with a web database when online. Each save writes the device copy after
 * any database save. Mobile loading reads the device copy first, creating and saving a fresh
 * player if there is none. It fetches the database copy when online and when the fbID is not "0"
 * or the game is new, then applies whichever copy was saved later. A web path merges prepared
 * records, and a debug path fills in fixed level scores.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

public class WSaveLoad : MonoBehaviour
{
    public static bool dataIsLoaded = false;
    public Player tempUserFromDeviceWeb;
    public Player tempUserFromDB;

    public Player tempUserFromDeviceWebByFB;
    public Player tempUserFromDBWeb;
    public bool isUserLoadedFromDB;
    public bool isUserLoadedFromDevice;

    private static bool newGame;
    private const int levelPassedCount = 12;

    #region Singleton
    private static WSaveLoad _instance;
    public static WSaveLoad Instance
    {
        get
        {
            // Once any instance has been destroyed this returns null, so callers during shutdown
            // get nothing instead of a newly created instance.
            if (applicationIsQuitting)
                return null;

            lock (_lock)
            {
                if (_instance == null)
                {
                    // method auto find singletoneObject in scene if have more than one
                    _instance = (WSaveLoad) FindObjectOfType(typeof(WSaveLoad));

                    // With several instances in the scene, the first one found is returned. With
                    // none, a persistent object carrying a new instance is created.
                    if (FindObjectsOfType(typeof(WSaveLoad)).Length > 1) return _instance;

                    if (_instance == null)
                    {
                        GameObject singleton = new GameObject();
                        _instance = singleton.AddComponent<WSaveLoad>();
                        singleton.name = "(singleton) " + typeof (WSaveLoad);

                        DontDestroyOnLoad(singleton);
                    }
                }

                return _instance;
            }
        }
    }

    public void OnDestroy()
    {
        applicationIsQuitting = true;
    }

    private static object _lock = new object();
    // ap is quiting when destroyed
    private static bool applicationIsQuitting = false;

    #endregion
    protected WSaveLoad() { } // guarantee this will be always a singleton only - can't use the constructor!


    public void SaveDataAfterLevel(string description, bool saveOnDeviceOnly = false)
    {
        List<DBSaveParameter> dataToUpdate = new List<DBSaveParameter>();

        dataToUpdate.Add(DBSaveParameter.Levels);
        dataToUpdate.Add(DBSaveParameter.Lives);
        dataToUpdate.Add(DBSaveParameter.Booster1);
        dataToUpdate.Add(DBSaveParameter.Booster2);
        dataToUpdate.Add(DBSaveParameter.Booster3);
        dataToUpdate.Add(DBSaveParameter.Potion);
        // A device-only save passes a null field list, and SavePlayerData takes that as a sign to
        // skip the database step.
        if (saveOnDeviceOnly)
        {
            StartCoroutine(SavePlayerData(description, null));
        }
        else
        {
            StartCoroutine(SavePlayerData(description, dataToUpdate));
        }
    }


    public void SaveData(string description, List<DBSaveParameter> updateList = null)
    {
        StartCoroutine(SavePlayerData(description, updateList));
    }

    public IEnumerator SavePlayerData(string logActionDescription,  List<DBSaveParameter> dataToUpdate)
    {
        // The time is stored as a current-culture string, and LoadPlayerDataMobile parses it back
        // with Convert.ToDateTime.
        WPlayer.lastSaveTime = DateTime.UtcNow.ToString();
        if (dataToUpdate != null && WUtil.CheckInternetConnectivity())
        {
            // The database save is awaited first, and the device write below still runs when
            // offline or when no fields are listed.
            yield return StartCoroutine(WDBWebService.Instance.WSavePlayerData(Player.GetUpdateDataDictionary(dataToUpdate), logActionDescription));
        }

        WDebug.Log("before save to device logActionDescription = " + logActionDescription);
        SaveUserDataOnDevice(Player.GetCurrentLoadedUser());
    }

    public void LoadPlayerDataFromStaticMethod()
    {
        StartCoroutine(LoadPlayerDataMobile());
    }

    public IEnumerator LoadPlayerDataMobile()
    {
        Player userFromDB;
        // Reading the device copy also sets newGame, which is used below. On a first run it
        // creates, applies and saves a reset player.
        Player userFromDevice = LoadUserFromDevice();
        userFromDB = null;

        if (WUtil.CheckInternetConnectivity())
        {
            // isUserLoadedFromDB is set once the fetch finishes, whatever the fetch returned.
            if (!WPlayer.myFBUser.fbID.Equals("0") || newGame )
            {
                yield return StartCoroutine(WDBWebService.Instance.WGetPlayerData((returnPlayer) => { userFromDB = returnPlayer; }));
                isUserLoadedFromDB = true;
            }
        }
       
        WDebug.Log("userFromDevice = " + JsonConvert.SerializeObject(userFromDevice));
        WDebug.Log("userFromDB = " + JsonConvert.SerializeObject(userFromDB));

        // Quests always come from the device copy, whichever record wins.
        WPlayer.quests = userFromDevice.quests;
        // The database copy wins only when it was fetched and saved later. For example, a database
        // time of 10:05 against a device time of 10:00 applies the database copy, while equal
        // times keep the device copy.
        if (isUserLoadedFromDB && Convert.ToDateTime(userFromDB.lastSaveTime) > Convert.ToDateTime(userFromDevice.lastSaveTime))
        {
            WDebug.Log("LOADING - setovan player iz baze");

            Player.SetWPlayerClass(userFromDB, userFromDevice, true);
            WDebug.Log("WPlayer.garden " + WPlayer.GetGardenToString());
        }
        else
        {
            WDebug.Log("LOADING - setovan player sa device-a");

            // For an existing player with a fetched database copy, that copy is passed as the
            // second argument; otherwise the device copy is passed twice.
            if (isUserLoadedFromDB && !newGame)
            {
                Player.SetWPlayerClass(userFromDevice, userFromDB);
            }
            else
            {
                Player.SetWPlayerClass(userFromDevice, userFromDevice);
            }
        }
        WSceneMap.userDataLoaded = true;
        WDebug.Log("user setovan: " + WPlayer.toString());
    }

    public IEnumerator SwitchFBUser()
    {
        Player userFromDB;
        userFromDB = null;
        if (WUtil.CheckInternetConnectivity())
        {
            yield return StartCoroutine(WDBWebService.Instance.WGetPlayerData((returnPlayer) => { userFromDB = returnPlayer; }));
        }
        // When offline or when the fetch returns nothing, null is passed for both arguments.
        Player.SetWPlayerClass(userFromDB, userFromDB);

        // No field list is given, so only the device copy is rewritten.
        SaveData("switchingFBUsers");
    }

    public IEnumerator LoadPlayerDataWeb()
    {
        Player userFromDBWeb = this.tempUserFromDBWeb;
        Player userFromDeviceWeb = this.tempUserFromDeviceWebByFB;

        // The web path uses records already placed in the temp fields and needs both load flags
        // set to true.
        if (!isUserLoadedFromDB || !isUserLoadedFromDevice)
        {
            WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupInfo, new object[] { WLocalization.Get("server_issue_title"), WLocalization.Get("server_issue_desc"), 34 });
            // The coroutine never ends here, so the server issue popup stays up and the merge is
            // skipped.
            while (true)
            {
                yield return new WaitForSeconds(1.0f);
            }
        }
        userFromDBWeb = MergeUserFromDeviceAndDB(userFromDBWeb, userFromDeviceWeb); 
        Player.SetWPlayerClass(userFromDBWeb, userFromDeviceWeb, true);
        this.tempUserFromDeviceWebByFB = null;
        this.tempUserFromDeviceWeb = null;
    }

    private static Player LoadUserFromDevice()
    {
        Player result = new Player();
        string savedString = PlayerPrefs.GetString("userData");
        WDebug.Log("LoadUserFromDevice: userData = " + savedString);

        if (!string.IsNullOrEmpty(savedString))
        {
            newGame = false;
            result = JsonConvert.DeserializeObject<Player>(savedString);
            Player.SetWPlayerClass(result, result);
            return result;
        }
        else
        {
            newGame = true;
            result.ResetPlayerData();
            Player.SetWPlayerClass(result, result);

            WDebug.Log("NEW GAME");
            // The call goes through Instance, which creates the singleton if needed. With no field
            // list, this first save writes only to the device.
            Instance.SaveData("firstSave");
            return result;
        }
    }

    private Player MergeUserFromDeviceAndDB(Player userFromDb, Player userFromDevice)
    {
        // Level scores, lives, gold, potions, boosters, garden, fbID and save times come from the
        // database copy. The other IDs, sound settings, quests, star and gold totals and friend
        // lists come from the device copy.
        return new Player(userFromDb.fbID, userFromDevice.googleServiceID, userFromDevice.deviceID, userFromDb.lives, userFromDb.gold, userFromDb.potions, userFromDb.boosters, userFromDb.last5LivesTime, userFromDb.lastSaveTime, userFromDevice.infinityLivesEndTime, userFromDb.levelScores, userFromDevice.quests, userFromDb.garden, userFromDevice.isMusicOff, userFromDevice.isSoundOff, userFromDevice.starsCollected, userFromDevice.goldSpend, userFromDevice.goldPurchased, userFromDevice.listFBLivesFromFriends, userFromDevice.listFBAsksFromFriends, userFromDevice.bannedFriendsSendLives, userFromDevice.bannedInvitableFriends, userFromDevice.bannedFriendsAskForLives);
    }

    private static void SaveUserDataOnDevice(Player player)
    {
        // Serialization or PlayerPrefs failures are logged and swallowed, so a failed device save
        // does not stop the caller.
        try { 
            WDebug.Log("SaveUserDataOnDevice: userData za save = " + JsonConvert.SerializeObject(player));
            PlayerPrefs.SetString("userData", JsonConvert.SerializeObject(player));
            PlayerPrefs.Save();
        } catch
        {
            WDebug.LogError("SAVING - cuvanje na device nije uspelo");
        }
    }

    private void SyncLevelDataWithDB()
    {
    }

    private bool AreLevelsDifferent()
    {
        bool areDifferent = false;
        return areDifferent;
    }

    private static Dictionary<int, LevelStats> MergeUserLevels(Dictionary<int, LevelStats> primaryUserLevels, Dictionary<int, LevelStats> secondaryUserLevels)
    {
        Dictionary<int, LevelStats> result = new Dictionary<int, LevelStats>();
        return result;
    }

    public static void Debug_LoadDebugUserData()
    {
        Player userFromDb = new Player();
        userFromDb.ResetPlayerData();
        userFromDb.deviceID = WUtil.GetDeviceID();

        Player userFromDevice = new Player();
        userFromDevice.ResetPlayerData();
        userFromDevice.deviceID = WUtil.GetDeviceID();

        Player.SetWPlayerClass(userFromDb, userFromDevice);

        Dictionary<int, LevelStats> levelStats = new Dictionary<int, LevelStats>();
        LevelStats stats = new LevelStats();


        // Marks levels 1 through 12 with 1000 points and 3 stars each, passing the growing
        // dictionary to the player after every addition.
        for (int i = 1; i <= levelPassedCount; i++)
        {
            stats.pointsCollected = 1000;
            stats.starsCollected = 3;
            levelStats.Add(i, stats);
            WPlayer.SetLevelScores(levelStats,0,0,0);
        }
        dataIsLoaded = true;
    }
}
