/*
 * Keeps the player's whole profile in static fields and exposes it through static methods: lives,
 * gold, potions, boosters, level scores and the chapter progress derived from them. It also holds
 * Facebook friend lists, per-friend cooldowns and the timed infinite-lives state. Lives and
 * boosters are saved locally through WSaveLoad right after each change, while AddPlayerGold and
 * RemovePlayerGold send the change to WDBWebService instead of editing the local gold field. Level
 * scores feed chapters: SetLevelScores replaces the scores and then rebuilds or updates chapter
 * totals via SetChapters. Times are kept as DateTime strings written with ToString and read back
 * with Parse or Convert.ToDateTime, so both sides must use the same culture format.
 */
using Facebook.Unity;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;

public static class WPlayer
{
    #region FBUsers

    /// <summary>
    /// Entry for the player, built with id "0" and a localized name; the constructor arguments
    /// follow the same order as in MakeFakeFriends.
    /// </summary>
    public static WFBUser myFBUser = new WFBUser("0", WLocalization.Get("user_me"), string.Empty, false, null, null, 0);
    //dictionary u kojoj se nalaze Facebook prijatelji koji igraju ovu igru
    public static List<WFBUser> fakeFriends = new List<WFBUser>();
    /// <summary>
    /// Ten names, read by index 0 to 9 in MakeFakeFriends; shortening this array makes that loop
    /// throw IndexOutOfRangeException.
    /// </summary>
    public static string[] fakeNames = new string[] { "Peter", "Nicole", "Ivan", "John", "Maria", "Lucas", "Desmond", "Alex", "Anna", "Lisa" };
    /// <summary>
    /// Friends keyed by Facebook id; SetFriendsLevelScores and DoesAnyFriendContainLevelScore look
    /// friends up and scan them through this dictionary.
    /// </summary>
    public static Dictionary<string, WFBUser> listFBFriendsUsingApp = new Dictionary<string, WFBUser>();

    public static List<WFBUser> listInvitableFBUFriends = new List<WFBUser>();
    //lista ID prijatelja od kojih imamo zivote i lista premapsike kojima smo poslali
    public static List<string> listFBLivesFromFriends = new List<string>();
    /// <summary>
    /// Ids of friends with pending life requests; the Add and Remove helpers keep each id at most
    /// once.
    /// </summary>
    public static List<string> listFBAsksFromFriends = new List<string>();
    //lista ID-eva prijatelja kojima nesmijemo ponovno poslat zivot ili ne mozemo vise dobit od njih
    public static Dictionary<string, string> bannedFriendsSendLives = new Dictionary<string, string>();
    /// <summary>
    /// The three banned dictionaries map a friend id to an expiry time stored as a DateTime string;
    /// the IsFriendBanned checks drop an entry once that time has passed.
    /// </summary>
    public static Dictionary<string, string> bannedInvitableFriends = new Dictionary<string, string>();
    public static Dictionary<string, string> bannedFriendsAskForLives = new Dictionary<string, string>();
    //lista segmenata koje smo ucitali levele prijatelja, potrebno za paginaciju
    public static List<int> loadedSegmentsForFriendsLevels = new List<int>();
    #endregion

    #region Lives
    /// <summary>
    /// Returns a new list copied from the dictionary keys, so callers may change it without
    /// affecting listFBFriendsUsingApp.
    /// </summary>
    public static List<string> GetFBFriendsUsingAppList()
    {
        List<string> friendsIDs = new List<string>();
        foreach (KeyValuePair<string, WFBUser> item in listFBFriendsUsingApp)
        {
            friendsIDs.Add(item.Key);
        }

        return friendsIDs;
    }
    public static void FBLogoutReset()
    {
        // Fresh collections are assigned instead of clearing, so any reference taken earlier to
        // the old dictionary or list keeps its old contents; the lives lists and banned
        // dictionaries are left as they are.
        listFBFriendsUsingApp = new Dictionary<string, WFBUser>();
        listInvitableFBUFriends = new List<WFBUser>();
    }
    #endregion

    #region Gold

    public static string googleServiceID;
    public static string deviceID;
    /// <summary>
    /// Lives, gold and potions are private and reached only through the methods below;
    /// AddPlayerLives caps lives at 5.
    /// </summary>
    static int lives;
    static int gold;
    static int potions;
    /// <summary>
    /// Three booster counters; the accessors take a 1-based index, so booster 1 is boosters[0].
    /// </summary>
    public static int[] boosters;
    public static int starsCollected;
    public static string lastSaveTime;
    /// <summary>
    /// End of the infinite-lives period as a DateTime string; starting at the current time makes
    /// InfinityLivesPlayON false until SetInfinityLivesPlay extends it.
    /// </summary>
    public static string infinityLivesEndTime = System.DateTime.Now.ToString();
    public static int infinityLivesState = 0;
    public static int twoHoursFlagFromDBWebService = 0;
    /// <summary>
    /// Level number to stats, with keys expected to run from 1 upwards without gaps;
    /// MergePlayerLevels and SetChapters rely on that.
    /// </summary>
    static Dictionary<int, LevelStats> levelScores;
    /// <summary>
    /// Chapter number (1 to numberOfChapters) to chapter totals; built lazily by GetChapters or on
    /// a full SetChapters rebuild.
    /// </summary>
    static Dictionary<int, Chapter> chapters;
    public static bool isMusicOff;
    public static bool isSoundOff;
    public static bool isGameRated;
    public static bool showDialogueStart;
    public static bool showDialogueEnd;
    /// <summary>
    /// Running totals of gold spent and bought; zero means no event has been recorded yet, which
    /// drives the first-time analytics calls.
    /// </summary>
    public static int goldSpend;
    public static int goldPurchased;
    public static string last5LivesTime;
    public static string applicationVersion;

    public static List<Quest> quests;
    public static Garden garden;

    public static int GetPlayerGold()
    {
        return gold;
    }
    public static void SetPlayerGold(int goldAmount)
    {
        gold = goldAmount;
    }
    public static void AddPlayerGoldEditor(int amount)
    {
        // Changes only the local value, with no server sync or save, unlike AddPlayerGold.
        gold += amount;
    }
    public static void AddPlayerGold(int goldToAdd, string product, Action<bool, bool> afterAction = null)
    {
        // The local gold field is not changed here; the amount and afterAction go to
        // SyncPlayerGold, and the loading popup is shown after the request starts. Offline, an
        // info popup is shown and afterAction is not called by this method.
        if (WUtil.CheckInternetConnectivity())
        {
            WDBWebService.Instance.SyncPlayerGold(goldToAdd, product, afterAction);
            WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupLoading, null);
        }
        else
        {
            WDebug.Log("No connection; goldsync");
            WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupInfo, WLocalization.Get("failed"), WLocalization.Get("connection_problem"));
        }
    }
    public static void RemovePlayerGold(int goldToRemove, string pruduct, Action<bool, bool> afterAction = null)
    {
        if (WUtil.CheckInternetConnectivity())
        {
            // The amount is negated so the same sync call handles removal; removing 30 sends -30.
            WDBWebService.Instance.SyncPlayerGold(-goldToRemove, pruduct, afterAction);
            WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupLoading, null);
        }
        else
        {
            WDebug.Log("No connection; goldsync");
            WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupInfo, WLocalization.Get("failed"), WLocalization.Get("connection_problem"));
        }
    }

    public static void SaveOnDeviceAfterGoldChange()
    {
        WSaveLoad.Instance.SaveData("goldChange");
    }

    public static void RecordGoldSpend(int goldAmount, string product)
    {
        // The first-spend event fires while goldSpend is still 0, before the total is raised.
        // Example: goldSpend 0 and a spend of 50 give EvFirstGoldSpend plus EvGoldSpend with true,
        // then goldSpend becomes 50; a later spend of 20 sends only EvGoldSpend with false. A
        // spend of 0 leaves the next call still counted as first.
        bool firstGoldSpend = goldSpend == 0 ? true : false;
        if (firstGoldSpend)
        {
            WAnalyticsController.Instance.EvFirstGoldSpend(goldAmount, product);
        }
        WAnalyticsController.Instance.EvGoldSpend(goldAmount, product, firstGoldSpend);
        goldSpend += goldAmount;
    }

    public static void RecordGoldPurchased(int goldAmount, string package, string openedFrom)
    {
        // Same pattern as RecordGoldSpend, keyed on goldPurchased being 0.
        bool firstGoldPurchased = goldPurchased == 0 ? true : false;
        if (firstGoldPurchased)
        {
            WAnalyticsController.Instance.EvFirstInAppPurchase(goldAmount, package, openedFrom);
        }
        WAnalyticsController.Instance.EvInAppPurchase(goldAmount, package, openedFrom, firstGoldPurchased);
        goldPurchased += goldAmount;

    }
    #endregion

    #region Potions

    public static int GetPlayerPotions()
    {
        return potions;
    }
    public static void SetPlayerPotions(int potionsAmount)
    {
        potions = potionsAmount;
    }
    public static void AddPlayerPotions(int potionsToAdd)
    {
        potions += potionsToAdd;

        // addedPotions is overwritten, not summed, so it holds only the last amount added.
        WGameSettings.addedPotions = potionsToAdd;
    }
    // Same method but with reset variable used for buying potions in shop
    public static void AddPlayerPotions()
    {
        // The amount depends on the current level: up to 200 uses potionToAdd[0], 201 to 300 index
        // 1, 301 to 400 index 2, and 401 and above index 3. The ranges do not overlap, so exactly
        // one branch runs; at level 250 potions grows by potionToAdd[1].
        if (WMetaData.currentLevel <= 200)
        {
            potions += WGameSettings.potionToAdd[0];
            WGameSettings.addedPotions = WGameSettings.potionToAdd[0];
        }
        if (WMetaData.currentLevel > 200 && WMetaData.currentLevel <= 300)
        {
            potions += WGameSettings.potionToAdd[1];
            WGameSettings.addedPotions = WGameSettings.potionToAdd[1];
        }
        if (WMetaData.currentLevel > 300 && WMetaData.currentLevel <= 400)
        {
            potions += WGameSettings.potionToAdd[2];
            WGameSettings.addedPotions = WGameSettings.potionToAdd[2];
        }
        if (WMetaData.currentLevel > 400 && WMetaData.currentLevel <= 500)
        {
            potions += WGameSettings.potionToAdd[3];
            WGameSettings.addedPotions = WGameSettings.potionToAdd[3];
        }
        if (WMetaData.currentLevel > 500)
        {
            potions += WGameSettings.potionToAdd[3];
            WGameSettings.addedPotions = WGameSettings.potionToAdd[3];
        }
    }
    public static bool RemovePlayerPotions(int potionsToRemove)
    {
        // All or nothing: with fewer potions than asked, nothing is removed and false is returned,
        // so 3 potions minus 5 leaves 3.
        if (potions >= potionsToRemove)
        {
            potions -= potionsToRemove;
            return true;
        }
        else
        {
            return false;
        }
    }
    #endregion

    /// <summary>
    /// The four FB list helpers treat the lists like sets: Add skips ids already present and Remove
    /// ignores ids that are absent.
    /// </summary>
    public static void FBLivesFromFriendsRemove(List<string> fbFriendID)
    {
        foreach (string id in fbFriendID)
        {
            if (listFBLivesFromFriends.Contains(id))
                listFBLivesFromFriends.Remove(id);
        }
    }
    public static void FBLivesFromFriendsAdd(List<string> fbFriendID)
    {
        foreach (string id in fbFriendID)
        {
            if (!listFBLivesFromFriends.Contains(id))
                listFBLivesFromFriends.Add(id);
        }
    }
    public static void FBAsksFromFriendsRemove(List<string> fbFriendID)
    {
        foreach (string id in fbFriendID)
        {
            if (listFBAsksFromFriends.Contains(id))
                listFBAsksFromFriends.Remove(id);
        }
    }
    public static void FBAsksFromFriendsAdd(List<string> fbFriendID)
    {
        foreach (string id in fbFriendID)
        {
            if (!listFBAsksFromFriends.Contains(id))
                listFBAsksFromFriends.Add(id);
        }
    }
    /// <summary>
    /// Sets lives without saving; ResetWPlayer's SetPlayerLives(5) call binds to this overload
    /// because it matches without optional arguments.
    /// </summary>
    public static void SetPlayerLives(int livesToSet)
    {
        lives = livesToSet;
    }
    public static void SetPlayerLives(int livesToSet, string description = "")
    {
        lives = livesToSet;
        List<DBSaveParameter> param = new List<DBSaveParameter>();
        param.Add(DBSaveParameter.Lives);
    }
    public static int GetPlayerLives()
    {
        // While the map reports infinite lives as active, 5 is returned regardless of the stored
        // count, which is left unchanged.
        if (WSceneMap.instance != null && WSceneMap.instance.infinityLivesActive)
        {
            return 5;
        }
        else
        {
            return lives;
        }
    }
    public static void RemovePlayerLife(string description = "")
    {
        List<DBSaveParameter> param = new List<DBSaveParameter>();
        param.Add(DBSaveParameter.Lives);
        // During infinite lives the count is not reduced, but the save still runs.
        if (InfinityLivesPlayON())
        {
            WSaveLoad.Instance.SaveData(string.IsNullOrEmpty(description) ? "RemovePlayerLife" : "RemovePlayerLife_" + description, param);
            return;
        }
        // Keeps lives from going below 0.
        if (lives > 0)
        {
            lives--;
        }
        // Only a drop from 5 to 4 can reach this, so the time is stamped when the player first
        // falls below full lives; going from 4 to 3 leaves the stamp as it was.
        if (lives == 4)
            last5LivesTime = System.DateTime.Now.ToString();

        WSaveLoad.Instance.SaveData(string.IsNullOrEmpty(description) ? "RemovePlayerLife" : "RemovePlayerLife_" + description, param);
    }
    public static void AddPlayerLives(int livesToAdd, string description = "")
    {
        // Clamps at 5: 3 lives plus 4 gives 5, while 2 plus 1 gives 3. A negative amount is
        // applied as is.
        if (lives + livesToAdd > 5)
        {
            lives = 5;
        }
        else
            lives += livesToAdd;

        List<DBSaveParameter> param = new List<DBSaveParameter>();
        param.Add(DBSaveParameter.Lives);
        WSaveLoad.Instance.SaveData(string.IsNullOrEmpty(description) ? "AddPlayerLives" : "AddPlayerLives_" + description, param);
    }

    public static int[] GetPlayerBoosters()
    {
        return boosters;
    }
    public static string GetPlayerBoostersString(int index)
    {
        // Creates a zeroed array on first use; index must be 1 to 3 or the array access throws.
        if (boosters == null)
        {
            boosters = new int[3];
        }
        return boosters[index - 1].ToString();
    }
    public static int GetPlayerBoostersNumber(int index)
    {
        if (boosters == null)
        {
            boosters = new int[3];
        }
        return boosters[index - 1];
    }
    public static void UpdatePlayerBoosters(int index, int amount, int currentLevel)
    {
        // boosters must already exist, since this method does not create it. All three booster
        // fields are saved whatever the index, and a negative amount counts as a booster use for
        // analytics.
        boosters[index - 1] += amount;
        List<DBSaveParameter> param = new List<DBSaveParameter>();
        param.Add(DBSaveParameter.Booster1);
        param.Add(DBSaveParameter.Booster2);
        param.Add(DBSaveParameter.Booster3);
        WSaveLoad.Instance.SaveData("UpdatePlayerBoosters_" + index + "_" + amount, param);
        if (amount < 0)
            WAnalyticsController.Instance.EvBoosterUse(index, currentLevel);
    }

    #region LevelScore

    public static Dictionary<int, LevelStats> GetLevelScores()
    {
        // Creates and keeps an empty dictionary when none is set, so callers never get null.
        if (levelScores != null)
        {

            return levelScores;
        }
        levelScores = new Dictionary<int, LevelStats>();
        return levelScores;
    }
    public static string GetLevelScoresToString()
    {
        string retLevels = string.Empty;
        if (levelScores == null)
        {
            levelScores = new Dictionary<int, LevelStats>();
        }
        // Json.NET writes the int keys as JSON property names, for example {"1":{...},"2":{...}}.
        retLevels = JsonConvert.SerializeObject(levelScores);
        WDebug.Log("ret levels = " + retLevels);
        return retLevels;
    }
    public static void SetLevelScores(Dictionary<int, LevelStats> scores, int level = 0, int LevelCompleted = 0, int starsColected = 0)
    {
        // The reference is replaced, then chapters are updated; with the default level 0,
        // SetChapters rebuilds all chapter totals from these scores.
        levelScores = scores;
        WDebug.Log("SetLevelScores set: scores.Count = " + scores.Count + ", levelScores.Count = " + levelScores.Count);

        SetChapters(level, LevelCompleted, starsColected);
    }
    public static Dictionary<int, LevelStats> MergePlayerLevels(Dictionary<int, LevelStats> levelScoresPrimary, Dictionary<int, LevelStats> levelScoresSecondary)
    {
        // Combines two score sets level by level, keeping the stats with more pointsCollected; on
        // a tie the secondary stats win. If either side is null, the other dictionary itself is
        // returned, not a copy.
        Dictionary<int, LevelStats> levelScoresMerged = new Dictionary<int, LevelStats>();
        if (levelScoresPrimary == null)//uvijek nebi trebalo doci
        {
            levelScoresMerged = levelScoresSecondary;
            return levelScoresMerged;
        }
        if (levelScoresSecondary == null)
        {
            levelScoresMerged = levelScoresPrimary;
            return levelScoresMerged;
        }
        WDebug.Log("levelScoresDB.Count = " + levelScoresPrimary.Count);
        WDebug.Log("levelScoresDevice.Count = " + levelScoresSecondary.Count);
        // Levels are walked from 1 to the larger count, which assumes contiguous keys from 1.
        // Example: primary {1:100, 2:80} and secondary {1:120, 2:80, 3:50} give a max of 3; level
        // 1 takes secondary 120, level 2 ties and takes secondary, level 3 comes only from
        // secondary.
        int maxOfOldLevels = levelScoresPrimary.Count > levelScoresSecondary.Count ? levelScoresPrimary.Count : levelScoresSecondary.Count;
        for (int i = 1; i <= maxOfOldLevels; i++)
        {
            LevelStats primaryStats = new LevelStats();
            if (levelScoresPrimary.TryGetValue(i, out primaryStats))
            {
                LevelStats secondaryStats = new LevelStats();
                if (levelScoresSecondary.TryGetValue(i, out secondaryStats))
                {
                    LevelStats biggerScore = primaryStats.pointsCollected > secondaryStats.pointsCollected ? primaryStats : secondaryStats;
                    levelScoresMerged.Add(i, biggerScore);
                }
                else
                {
                    levelScoresMerged.Add(i, primaryStats);
                }
            }
            else
            {
                // Requires the secondary set to hold level i here; otherwise the indexer throws
                // KeyNotFoundException.
                levelScoresMerged.Add(i, levelScoresSecondary[i]);
            }

        }
        return levelScoresMerged;
    }
    public static void SetFriendsLevelScores(Dictionary<string, Dictionary<int, int>> friendsLevels)
    {
        // Each friend's inner dictionary must hold key 0, which is read as maxLevel and then
        // removed from the caller's dictionary, so the input is changed. The remaining
        // level-to-score pairs are added to the friend's levelsScores, and Add throws if a level
        // is already there. Ids not in listFBFriendsUsingApp are skipped.
        foreach (KeyValuePair<string, Dictionary<int, int>> item in friendsLevels)
        {
            if (listFBFriendsUsingApp.ContainsKey(item.Key))
            {
                listFBFriendsUsingApp[item.Key].maxLevel = item.Value[0];
                item.Value.Remove(0);
                item.Value.ToList().ForEach(x => listFBFriendsUsingApp[item.Key].levelsScores.Add(x.Key, x.Value));
            }
        }
        // Logs each friend's name and scores; no state changes.
        foreach (KeyValuePair<string, WFBUser> item in listFBFriendsUsingApp)
        {
            WDebug.Log("friend = " + item.Value.fbName);
            foreach (KeyValuePair<int, int> level in item.Value.levelsScores)
            {
                WDebug.Log("level = " + level.Key + ", score = " + level.Value);
            }
        }
    }
    public static bool DoesAnyFriendContainLevelScore(int level)
    {
        // True as soon as any friend has a score for this level; false when no friends are loaded.
        foreach (KeyValuePair<string, WFBUser> item in listFBFriendsUsingApp)
        {
            if (item.Value.levelsScores.ContainsKey(level))
            {
                return true;
            }
        }
        return false;
    }
    #endregion

    #region Chapters

    public static Dictionary<int, Chapter> GetChapters()
    {
        // Builds the default chapters lazily, so the result is never null.
        if (chapters != null)
        {
            return chapters;
        }
        ResetChapters();
        return chapters;
    }
    public static int GetChaptersNumber()
    {
        // Does not build chapters, so 0 means none have been created yet.
        if (chapters != null)
        {
            return chapters.Count;
        }
        else
        {
            return 0;
        }
    }
    public static void ResetChapters()
    {
        chapters = DefaultChapters();
    }
    public static Dictionary<int, Chapter> DefaultChapters()
    {
        Dictionary<int, Chapter> returnChapters = new Dictionary<int, Chapter>();
        // mapLevelParts holds chapter boundaries and needs numberOfChapters + 1 entries. With
        // boundaries 0, 20, 45, chapter 1 covers levels 1 to 20 with 20 levels and 60 max stars,
        // and chapter 2 covers 21 to 45 with 25 levels and 75 max stars. Progress fields start at
        // 0 and titles come from the chapter1_title style localization keys.
        for (int i = 0; i < WGameSettings.numberOfChapters; i++)
        {
            int chapterStart = WGameSettings.mapLevelParts[i] + 1;
            int chapterEnd = WGameSettings.mapLevelParts[i + 1];
            int chapterNumberOfLevels = WGameSettings.mapLevelParts[i + 1] - WGameSettings.mapLevelParts[i];
            int maxStars = chapterNumberOfLevels * 3;
            string title = WLocalization.Get("chapter" + (i + 1) + "_title");

            Chapter chaper = new Chapter(title, i + 1, 0, maxStars, 0, chapterNumberOfLevels, chapterStart, chapterEnd);
            returnChapters.Add(i + 1, chaper);
        }
        return returnChapters;
    }
    public static int GetChapterNumber(int level)
    {
        // chapters must be built first. Returns the first enumerated chapter whose endLevel is at
        // least level, so with the boundaries above level 30 gives 2; a level past every chapter
        // end falls back to 1.
        foreach (KeyValuePair<int, Chapter> chapter in chapters)
        {
            if (level <= (chapter.Value.endLevel))
            {
                return chapter.Key;
            }
        }
        return 1;
    }
    public static bool IsLeveleEndOFChapter(int level)
    {
        // Stops at the first chapter ending after level: with chapter 1 ending at 20, level 20
        // gives true, level 19 false, and a level past the last end gives false.
        foreach (KeyValuePair<int, Chapter> chapter in chapters)
        {
            if (level == (chapter.Value.endLevel))
            {
                return true;
            }
            else if (level < (chapter.Value.endLevel))
            {
                return false;
            }

        }
        return false;
    }
    public static void SetChapters(int level, int levelCompleted, int starsCollected)
    {
        // Level 0 means a full rebuild from levelScores; any other level adds levelCompleted and
        // starsCollected to that level's chapter only.
        if (level == 0)
        {
            ResetChapters();
            // The count of scored levels is taken as the highest level reached, so only chapters
            // up to that one are scanned.
            int chapterNumber = GetChapterNumber(levelScores.Count);
            for (int i = 1; i <= chapterNumber; i++)
            {
                Chapter chapter;
                if (chapters.TryGetValue(i, out chapter))
                {
                    // Counting stops at the first level with no stats, so a gap leaves later
                    // levels of the chapter uncounted. Example: chapter 1 is levels 1 to 20 with
                    // scores for 1 to 7 at 3 stars each; levelsCompleted becomes 7 and
                    // starsCollected 21.
                    for (int j = chapter.startLevel; j <= chapter.endLevel; j++)
                    {
                        LevelStats stats;
                        if (levelScores.TryGetValue(j, out stats))
                        {
                            chapter.levelsCompleted++;
                            chapter.starsCollected += stats.starsCollected;
                        }
                        else
                            break;
                    }
                    // Writing the chapter back is what makes the change stick if Chapter is a
                    // value type.
                    chapters[i] = chapter;
                }
            }
        }
        else
        {
            // chapters must already be built here; a chapter number not in the dictionary changes
            // nothing.
            int chapterNumber = GetChapterNumber(level);
            Chapter chapter;
            if (chapters.TryGetValue(chapterNumber, out chapter))
            {
                chapter.levelsCompleted += levelCompleted;
                chapter.starsCollected += starsCollected;
                chapters[chapterNumber] = chapter;
            }
        }
    }

    #endregion

    #region Garden

    public static string GetGardenToString()
    {
        string retGarden = string.Empty;

        // A null garden serializes to the text null.
        retGarden = JsonConvert.SerializeObject(garden);
        WDebug.Log("ret garden = " + retGarden);
        return retGarden;
    }
    #endregion

    #region DataParsing
    public static void MakeFakeFriends()
    {
        WDebug.Log("MakeFakeFriends");
        // Appends ten entries with empty ids, the names from fakeNames and random avatars; calling
        // it again adds ten more.
        for (int i = 0; i < 10; i++)
        {
            Dictionary<int, int> levels = new Dictionary<int, int>();
            WFBUser friend = new WFBUser(string.Empty, fakeNames[i], string.Empty, true, WAFacebook.GetRandomAvatarImage(), levels, 0);
            fakeFriends.Add(friend);
        }
    }
    public static void SetLivesLists(Dictionary<string, object> data)
    {
        WDebug.Log("SetLivesLists");
        object fbLivesFromFriendsList = null;
        // Each value is turned back into text with ToString and parsed as a JSON string array,
        // then merged into the lists without duplicates. Missing keys are skipped, and the save
        // runs either way.
        if (data.TryGetValue("LivesFromFriends", out fbLivesFromFriendsList))
        {
            List<string> fbLivesFromFriends = JsonConvert.DeserializeObject<List<string>>(fbLivesFromFriendsList.ToString());
            WPlayer.FBLivesFromFriendsAdd(fbLivesFromFriends);
        }

        //asks from friends
        object fbAsksFromFriendsList = null;
        if (data.TryGetValue("AsksFromFriends", out fbAsksFromFriendsList))
        {
            List<string> fbAsksFromFriends = JsonConvert.DeserializeObject<List<string>>(fbAsksFromFriendsList.ToString());
            WPlayer.FBAsksFromFriendsAdd(fbAsksFromFriends);
        }
        WDebug.Log("SetLivesLists Completed");
        WSaveLoad.Instance.SaveData("Facebook_lives_from_friends");
    }

    //default values for keys
    static System.Object GetWebDefaultValueForUser(string dictKey, Dictionary<string, System.Object> userDict)
    {

        System.Object ret = new System.Object();
        // A present key returns its stored value even when that value is null; a missing key falls
        // back to a default for the known keys, and any other key gives null.
        if (userDict.ContainsKey(dictKey))
        {
            ret = userDict[dictKey];
            return ret;
        }

        switch (dictKey)
        {
            case "FBID":
                ret = 0;
                break;
            case "GoogleServiceID":
                ret = "0";
                break;
            case "DeviceID":
                ret = "0";
                break;
            case "Lives":
                ret = 5;
                break;
            case "Gold":
                ret = 0;
                break;
            case "LastSaveTime":
                ret = DateTime.MinValue;
                break;
            case "LevelsScores":
                ret = new Dictionary<string, LevelStats>();
                break;
            default:
                ret = null;
                break;
        }

        return ret;
    }
    #endregion
    public static void ResetWPlayer()
    {
        // Restores a new-player state: 5 lives, no gold, empty scores, three zero boosters, no
        // quests and the default garden. Potions, chapters, Facebook lists and the infinite-lives
        // end time are not touched here.
        googleServiceID = "0";
        SetPlayerLives(5);
        gold = 0;
        lastSaveTime = DateTime.UtcNow.ToString();
        last5LivesTime = System.DateTime.Now.ToString();
        levelScores = new Dictionary<int, LevelStats>();

        boosters = new int[3];
        goldSpend = 0;
        goldPurchased = 0;
        quests = null;
        garden = WGarden.GetDefaultGarden();
    }
    public static string toString()
    {
        string returner = string.Empty;
        string strBoosters = string.Empty;
        string strLevelScores = string.Empty;
        // Debug text of the main fields; the GetLevelScores call creates an empty score dictionary
        // if none exists.
        for (int i = 0; boosters != null && i < boosters.Length; i++)
        {
            strBoosters += " " + boosters[i];
        }
        foreach (KeyValuePair<int, LevelStats> level in GetLevelScores())
        {
            strLevelScores += " " + level.Key + " " + level.Value.pointsCollected;
        }
        returner = "googleServiceID: " + googleServiceID +
            " deviceID: " + deviceID +
            " lives: " + lives +
            " gold: " + gold +
            " boosters: " + strBoosters +
            " LastSaveTime: " + lastSaveTime +
            " last5LivesTime: " + last5LivesTime +
            " levelScores: " + strLevelScores;
        return returner;
    }
    public static void SetInfinityLivesPlay(int time)
    {
        // time is in seconds and extends an active period instead of restarting it. Example: with
        // 10 minutes left and time 3600, the end moves to 70 minutes from now; when inactive it
        // becomes now plus 60 minutes.
        if (InfinityLivesPlayON())
        {
            // Formatting with ToString drops fractions of a second, so each extension can lose
            // just under a second.
            infinityLivesEndTime = System.DateTime.Parse(infinityLivesEndTime).AddSeconds(time).ToString();
        }
        else
        {
            infinityLivesEndTime = System.DateTime.Now.AddSeconds(time).ToString();
        }
        WSaveLoad.Instance.SaveData("Infinity_lives_set");
    }
    public static bool InfinityLivesPlayON()
    {
        // Besides checking, an expired end time is overwritten with DateTime.MinValue, so later
        // calls keep returning false until SetInfinityLivesPlay sets a new end.
        if (System.DateTime.Parse(infinityLivesEndTime) > System.DateTime.Now)
        {
            return true;
        }
        else
        {
            DateTime date = System.DateTime.MinValue;
            infinityLivesEndTime = date.ToString();
            return false;
        }
    }
    public static string InfinityLivesTimeLeftString()
    {
        // Hours come from TotalHours, so spans past a day still show: 26 h 5 m 9 s gives 26:05:09.
        // Under an hour only minutes and seconds are shown, 125 seconds giving 02:05; a negative
        // remainder returns a fixed message instead of a time.
        TimeSpan dateDifference = System.DateTime.Parse(infinityLivesEndTime).Subtract(System.DateTime.Now);
        double totalSec = dateDifference.TotalSeconds;
        if (totalSec > 3600)
        {

            string returner = ((int)dateDifference.TotalHours).ToString("00") + new DateTime(dateDifference.Ticks).ToString(":mm:ss");

            return returner;
        }
        else if (totalSec >= 0)
        {
            string returner = new DateTime(dateDifference.Ticks).ToString("mm:ss");
            return returner;
        }
        else
        {
            return "Timeleft je negativan, nesto nije ok";
        }
    }
    public static int InfinityLivesTimeLeftSeconds()
    {
        TimeSpan dateDifference = System.DateTime.Parse(infinityLivesEndTime).Subtract(System.DateTime.Now);
        double totalSec = dateDifference.TotalSeconds;
        // The cast truncates toward zero, so 59.9 seconds gives 59; the value turns negative after
        // the end time.
        return (int)totalSec;
    }

    public static bool IsFriendBannedInvite(string fbFriendID)
    {
        // The three ban checks share one rule: an entry whose expiry has passed is removed and
        // reports false, and a future expiry reports true. If the stored text cannot be converted,
        // false is returned and the entry stays.
        if (bannedInvitableFriends.ContainsKey(fbFriendID))
        {
            try
            {
                if (DateTime.Now > Convert.ToDateTime(bannedInvitableFriends[fbFriendID]))
                {
                    List<string> freinds = (new List<string>() { fbFriendID });
                    BannedInviteRemove(freinds);
                    return false;
                }
                else
                    return true;
            }
            catch
            {
                return false;
            }

        }
        return false;
    }
    public static bool IsFriendBannedSendLives(string fbFriendID)
    {
        if (bannedFriendsSendLives.ContainsKey(fbFriendID))
        {
            try
            {
                if (DateTime.Now > Convert.ToDateTime(bannedFriendsSendLives[fbFriendID]))
                {
                    List<string> freinds = (new List<string>() { fbFriendID });
                    BannedSendLivesRemove(freinds);
                    return false;
                }
                else
                {
                    return true;


                }
            }
            catch
            {
                return false;
            }

        }
        return false;
    }
    public static bool IsFriendBannedAskForLives(string fbFriendID)
    {
        if (bannedFriendsAskForLives.ContainsKey(fbFriendID))
        {
            try
            {
                if (DateTime.Now > Convert.ToDateTime(bannedFriendsAskForLives[fbFriendID]))
                {
                    List<string> freinds = (new List<string>() { fbFriendID });
                    BannedAskForLivesRemove(freinds);
                    return false;
                }
                else
                {
                    return true;


                }
            }
            catch
            {
                return false;
            }

        }
        return false;
    }

    public static void BannedInviteRemove(List<string> fbFriendID)
    {
        foreach (string id in fbFriendID)
        {
            if (bannedInvitableFriends.ContainsKey(id))
                bannedInvitableFriends.Remove(id);
        }
    }
    public static void BannedInviteAdd(List<string> fbFriendID)
    {
        foreach (string id in fbFriendID)
        {
            // New bans expire fbSecondsFriendBanned seconds from now; an id already banned keeps
            // its old expiry rather than being extended.
            if (!bannedInvitableFriends.ContainsKey(id))
                bannedInvitableFriends.Add(id, System.DateTime.Now.AddSeconds(WGameSettings.fbSecondsFriendBanned).ToString());
        }
    }
    public static void BannedSendLivesRemove(List<string> fbFriendID)
    {
        foreach (string id in fbFriendID)
        {
            if (bannedFriendsSendLives.ContainsKey(id))
                bannedFriendsSendLives.Remove(id);
        }
    }
    public static void BannedSendLivesAdd(List<string> fbFriendID)
    {
        foreach (string id in fbFriendID)
        {
            if (!bannedFriendsSendLives.ContainsKey(id))
                bannedFriendsSendLives.Add(id, System.DateTime.Now.AddSeconds(WGameSettings.fbSecondsFriendBanned).ToString());
        }
    }
    public static void BannedAskForLivesRemove(List<string> fbFriendID)
    {
        foreach (string id in fbFriendID)
        {
            if (bannedFriendsAskForLives.ContainsKey(id))
                bannedFriendsAskForLives.Remove(id);
        }
    }
    public static void BannedAskForLivesAdd(List<string> fbFriendID)
    {
        foreach (string id in fbFriendID)
        {
            if (!bannedFriendsAskForLives.ContainsKey(id))
                bannedFriendsAskForLives.Add(id, System.DateTime.Now.AddSeconds(WGameSettings.fbSecondsFriendBanned).ToString());
        }
    }

    public static void AsksFromFriendsRemove(List<string> fbFriendID)
    {
        // Same removal as FBAsksFromFriendsRemove, on the same list.
        foreach (string id in fbFriendID)
        {
            if (listFBAsksFromFriends.Contains(id))
                listFBAsksFromFriends.Remove(id);
        }
    }
}
