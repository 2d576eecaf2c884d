using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// A copy of the player's record, from the device (PlayerPrefs "userData", whose format is these
/// public fields) or from the web service. WPlayer holds the live values; GetCurrentLoadedUser
/// copies them out and SetWPlayerClass copies a record in.
/// </summary>
public class Player
{
    public string fbID;
    public string googleServiceID;
    public string deviceID;
    public int lives;
    public int gold;
    public int potions;
    public int[] boosters;
    public string last5LivesTime;
    public string lastSaveTime;
    public string infinityLivesEndTime;
    public Dictionary<int, LevelStats> levelScores;
    public List<Quest> quests;
    public Garden garden;
    public bool isMusicOff;
    public bool isSoundOff;
    public int starsCollected;
    public int goldSpend;
    public int goldPurchased;
    public List<string> listFBLivesFromFriends;
    public List<string> listFBAsksFromFriends;
    public Dictionary<string, string> bannedFriendsSendLives;
    public Dictionary<string, string> bannedInvitableFriends;
    public Dictionary<string, string> bannedFriendsAskForLives;

    public Player()
    {
    }

    public Player(string fbID, string googleServiceID, string deviceID, int lives, int gold, int potions, int[] boosters, string last5LivesTime, string lastSaveTime, string infinityLivesEndTime, Dictionary<int, LevelStats> levelScores, List<Quest> quests, Garden garden, bool isMusicOff, bool isSoundOff, int starsCollected, int goldSpend, int goldPurchased, List<string> listFBLivesFromFriends, List<string> listFBAsksFromFriends, Dictionary<string, string> bannedFriendsSendLives, Dictionary<string, string> bannedInvitableFriends, Dictionary<string, string> bannedFriendsAskForLives)
    {
        this.fbID = fbID;
        this.googleServiceID = googleServiceID;
        this.deviceID = deviceID;
        this.lives = lives;
        this.gold = gold;
        this.potions = potions;
        this.boosters = boosters;
        this.last5LivesTime = last5LivesTime;
        this.lastSaveTime = lastSaveTime;
        this.infinityLivesEndTime = infinityLivesEndTime;
        this.levelScores = levelScores;
        this.quests = quests;
        this.garden = garden;
        this.isMusicOff = isMusicOff;
        this.isSoundOff = isSoundOff;
        this.starsCollected = starsCollected;
        this.goldSpend = goldSpend;
        this.goldPurchased = goldPurchased;
        this.listFBLivesFromFriends = listFBLivesFromFriends;
        this.listFBAsksFromFriends = listFBAsksFromFriends;
        this.bannedFriendsSendLives = bannedFriendsSendLives;
        this.bannedInvitableFriends = bannedInvitableFriends;
        this.bannedFriendsAskForLives = bannedFriendsAskForLives;
    }

    /// <summary>
    /// A new game. The save time is the earliest possible, so that a copy the web service already
    /// keeps for this device or account is newer and wins when loading.
    /// </summary>
    public void ResetPlayerData()
    {
        fbID = "0";
        googleServiceID = "0";
        deviceID = SystemInfo.deviceUniqueIdentifier;
        lives = 5;
        gold = 0;
        potions = 0;
        boosters = new int[3];
        last5LivesTime = DateTime.Now.ToString();
        lastSaveTime = DateTime.MinValue.ToString();
        infinityLivesEndTime = DateTime.MinValue.ToString();
        levelScores = new Dictionary<int, LevelStats>();
        quests = null;
        garden = WGarden.GetDefaultGarden();
        isMusicOff = false;
        isSoundOff = false;
        starsCollected = 0;
        goldSpend = 0;
        goldPurchased = 0;
        listFBLivesFromFriends = new List<string>();
        listFBAsksFromFriends = new List<string>();
        bannedFriendsSendLives = new Dictionary<string, string>();
        bannedInvitableFriends = new Dictionary<string, string>();
        bannedFriendsAskForLives = new Dictionary<string, string>();
    }

    /// <summary>
    /// The live values of WPlayer. Lives are read as WPlayer gives them out (5 while infinite lives
    /// run on the map), as the device data sent to the web service reads them too.
    /// </summary>
    public static Player GetCurrentLoadedUser()
    {
        return new Player(WPlayer.myFBUser.fbID, WPlayer.googleServiceID, WPlayer.deviceID, WPlayer.GetPlayerLives(), WPlayer.GetPlayerGold(), WPlayer.GetPlayerPotions(), WPlayer.boosters, WPlayer.last5LivesTime, WPlayer.lastSaveTime, WPlayer.infinityLivesEndTime, WPlayer.GetLevelScores(), WPlayer.quests, WPlayer.garden, WPlayer.isMusicOff, WPlayer.isSoundOff, WPlayer.starsCollected, WPlayer.goldSpend, WPlayer.goldPurchased, WPlayer.listFBLivesFromFriends, WPlayer.listFBAsksFromFriends, WPlayer.bannedFriendsSendLives, WPlayer.bannedInvitableFriends, WPlayer.bannedFriendsAskForLives);
    }

    /// <summary>
    /// Makes primaryPlayer the live player. Every caller passes the copy with the later lastSaveTime
    /// first, so its progress wins; the level scores of both copies are merged, each level keeping
    /// the better score. fromDB says the primary copy came from the web service, which keeps no
    /// settings, quests, friend lists or spending: those are then taken from the secondary (device)
    /// copy. A null primary (no answer while offline) leaves the player as it is.
    /// </summary>
    public static void SetWPlayerClass(Player primaryPlayer, Player secondaryPlayer, bool fromDB = false)
    {
        if (primaryPlayer == null)
        {
            return;
        }
        Player devicePlayer = fromDB ? secondaryPlayer : primaryPlayer;

        WPlayer.myFBUser.fbID = primaryPlayer.fbID;
        WPlayer.googleServiceID = devicePlayer.googleServiceID;
        WPlayer.deviceID = devicePlayer.deviceID;
        WPlayer.SetPlayerLives(primaryPlayer.lives);
        WPlayer.SetPlayerGold(primaryPlayer.gold);
        WPlayer.SetPlayerPotions(primaryPlayer.potions);
        WPlayer.boosters = primaryPlayer.boosters != null ? primaryPlayer.boosters : new int[3];
        WPlayer.last5LivesTime = primaryPlayer.last5LivesTime;
        WPlayer.lastSaveTime = primaryPlayer.lastSaveTime;
        WPlayer.infinityLivesEndTime = devicePlayer.infinityLivesEndTime;
        WPlayer.SetLevelScores(WPlayer.MergePlayerLevels(primaryPlayer.levelScores, secondaryPlayer != null ? secondaryPlayer.levelScores : null));
        WPlayer.quests = devicePlayer.quests;
        WPlayer.garden = primaryPlayer.garden != null ? primaryPlayer.garden : WGarden.GetDefaultGarden();
        WGarden.UpdateGardenVersion();
        WPlayer.isMusicOff = devicePlayer.isMusicOff;
        WPlayer.isSoundOff = devicePlayer.isSoundOff;
        WPlayer.starsCollected = devicePlayer.starsCollected;
        WPlayer.goldSpend = devicePlayer.goldSpend;
        WPlayer.goldPurchased = devicePlayer.goldPurchased;
        WPlayer.listFBLivesFromFriends = devicePlayer.listFBLivesFromFriends;
        WPlayer.listFBAsksFromFriends = devicePlayer.listFBAsksFromFriends;
        WPlayer.bannedFriendsSendLives = devicePlayer.bannedFriendsSendLives;
        WPlayer.bannedInvitableFriends = devicePlayer.bannedInvitableFriends;
        WPlayer.bannedFriendsAskForLives = devicePlayer.bannedFriendsAskForLives;
    }

    /// <summary>
    /// The web service's keys and string values for the parts to save, as the device data sends
    /// them (levels and garden as JSON). Lives go with the time the lives count down from.
    /// </summary>
    public static Dictionary<string, string> GetUpdateDataDictionary(List<DBSaveParameter> dataToUpdate)
    {
        Dictionary<string, string> data = new Dictionary<string, string>();
        foreach (DBSaveParameter parameter in dataToUpdate)
        {
            switch (parameter)
            {
                case DBSaveParameter.Levels:
                    data["Levels"] = WPlayer.GetLevelScoresToString();
                    break;
                case DBSaveParameter.Lives:
                    data["Lives"] = WPlayer.GetPlayerLives().ToString();
                    data["Last5LivesTime"] = WPlayer.last5LivesTime;
                    break;
                case DBSaveParameter.Booster1:
                    data["Booster1"] = WPlayer.GetPlayerBoostersString(1);
                    break;
                case DBSaveParameter.Booster2:
                    data["Booster2"] = WPlayer.GetPlayerBoostersString(2);
                    break;
                case DBSaveParameter.Booster3:
                    data["Booster3"] = WPlayer.GetPlayerBoostersString(3);
                    break;
                case DBSaveParameter.Potion:
                    data["Potions"] = WPlayer.GetPlayerPotions().ToString();
                    break;
                case DBSaveParameter.Garden:
                    data["Garden"] = WPlayer.GetGardenToString();
                    break;
            }
        }
        return data;
    }

    /// <summary>
    /// Takes the keys that the web service answered (those of GetUpdateDataDictionary and of the
    /// device data); a key it left out keeps this copy's value. Levels and garden may come as JSON
    /// or as JSON in a string; an empty one is left out.
    /// </summary>
    public void UpdatePlayerDataFromDictionary(Dictionary<string, object> data)
    {
        object value;
        if (data.TryGetValue("FBID", out value) && value != null)
            fbID = value.ToString();
        if (data.TryGetValue("GoogleServiceID", out value) && value != null)
            googleServiceID = value.ToString();
        if (data.TryGetValue("DeviceID", out value) && value != null)
            deviceID = value.ToString();
        if (data.TryGetValue("Gold", out value) && value != null)
            gold = Convert.ToInt32(value);
        if (data.TryGetValue("Potions", out value) && value != null)
            potions = Convert.ToInt32(value);
        if (data.TryGetValue("Lives", out value) && value != null)
            lives = Convert.ToInt32(value);

        // A new array, so that the live player's boosters are not changed through this copy.
        boosters = boosters != null ? (int[])boosters.Clone() : new int[3];
        for (int i = 0; i < boosters.Length; i++)
        {
            if (data.TryGetValue("Booster" + (i + 1), out value) && value != null)
                boosters[i] = Convert.ToInt32(value);
        }

        if (data.TryGetValue("LastSaveTime", out value) && value != null)
            lastSaveTime = value.ToString();
        if (data.TryGetValue("Last5LivesTime", out value) && value != null)
            last5LivesTime = value.ToString();
        if (data.TryGetValue("Levels", out value) && value != null && value.ToString() != string.Empty)
            levelScores = JsonConvert.DeserializeObject<Dictionary<int, LevelStats>>(value.ToString());
        if (data.TryGetValue("Garden", out value) && value != null && value.ToString() != string.Empty)
            garden = JsonConvert.DeserializeObject<Garden>(value.ToString());
    }
}
