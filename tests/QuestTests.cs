/*
 * Scripts a player's taps and waits, then checks the run log's popup and scene lines and the saved
 * quest list. Quest builds one quest record. Player starts from GardenTests.Player, records one
 * garden upgrade and then applies the test's own change. Play opens a level from the map, passes
 * it, closes the end popup it is given and confirms the level-complete popup. ToQuests opens the
 * quests popup from the title screen, and its last two commands alone reopen it from the map.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>Quests, played as a player does (the debug Space key passes a level).</summary>
public class QuestTests
{
    /// <summary>
    /// The 3-second wait lets the map scene load before its quests button is pressed.
    /// </summary>
    static readonly string[] ToQuests = { "press WScenePlay.GoToMapScene", "wait 3", "press WSceneMap.questsButton", "wait 1" };

    /// <summary>
    /// rewardAmount is always 150, which is why the collect test expects 150 potions and a
    /// PopupGetPotion showing "150"; startTime is a fixed past moment.
    /// </summary>
    static JObject Quest(string title, int type, int required, int completed, bool active) => new JObject
    {
        ["title"] = title, ["questType"] = type, ["requiredCount"] = required, ["completedCount"] = completed,
        ["rewardAmount"] = 150, ["isActive"] = active, ["startTime"] = "2020-01-01T00:00:00",
    };

    /// <summary>A player past level 20 with three active quests (beat level 21, balls, garden) and two waiting (flowers, Desmond).</summary>
    static PlayerRun PlayerWithQuests() => Player(20, u => u["quests"] = new JArray(Quest("Beat level 21", 1, 21, 20, true),
        Quest("balls", 0, 500, 0, true), Quest("garden", 2, 1, 0, true), Quest("flowers", 6, 10, 0, false), Quest("desmond", 8, 4, 0, false)));

    /// <summary>With the garden built once, so that its unlock does not come first.</summary>
    static PlayerRun Player(int levels, Action<JObject> change = null)
    {
        // levels is the count of levels already passed, as Player(20) for a player past level 20
        // shows.
        var player = GardenTests.Player(levels);
        player.SetUserData(u =>
        {
            u["garden"]["totalUpgrades"] = 1;
            // The change runs after the garden count is set, so it may overwrite it; a null change
            // leaves only the garden count.
            change?.Invoke(u);
        });
        return player;
    }

    /// <summary>
    /// endPopup differs by level: level 20 closes WPopupDragonflyLevelCleared, level 21 closes
    /// WPopupTimeIsUp.
    /// </summary>
    static string[] Play(int level, string endPopup) => new[]
    {
        "press WScenePlay.GoToMapScene", "wait 3", $"press WSceneMap.LoadLevel {level}", "wait 1", "press WPopupLevelPlay.BtnGoToGameScene", "wait 5",
        "key Space", "wait 3", $"press {endPopup}.Hide", "wait 10", "press WPopupLevelComplete.okPopupButton", "wait 5",
    };

    [Fact]
    public void TheFirstClearOfLevel20UnlocksQuestsWhosePopupCountsDownToEach()
    {
        // Player(19) makes level 20 a first clear; the dialogue that follows the level is
        // confirmed before the quests show.
        string log = Player(19).Run(Play(20, "WPopupDragonflyLevelCleared").Concat(new[] { "press WDialogueManager.ConfirmButtonClicked", "wait 1" }).ToArray());
        // The prefix only pins a countdown under one minute; the seconds vary with run time.
        Assert.Contains("popups: PopupQuests (\"0h : 0m : ", log);
    }

    [Fact]
    public void APlayedLevelCountsForItsQuestWhichIsThenCollectedForItsPotions()
    {
        var player = PlayerWithQuests();
        // The level quest needs 21 and already has 20, so this one play completes it before its
        // card is tapped to collect.
        string log = player.Run(Play(21, "WPopupTimeIsUp").Concat(new[] { "press WSceneMap.questsButton", "wait 1", "press WQuestPrefab.animGivePoption", "wait 1" }).ToArray());
        Assert.Contains("PopupQuests (\"Beat level 21\", \"21 / 21\"", log);
        Assert.Contains("PopupGetPotion (\"150\"", log);
        JObject user = player.UserData;
        Assert.Equal(150, (int)user["potions"]);
        // The collected quest leaves the front, so the second quest, balls, moves up to first.
        Assert.Equal("balls", (string)user["quests"][0]["title"]);
        Assert.Equal(21, (int)user["quests"].Last["requiredCount"]); // the collected quest goes to the end, reset
        Assert.False((bool)user["quests"].Last["isCompleted"]);
    }

    [Fact]
    public void GoOnAGardenQuestGoesToTheGardenOnly()
    {
        // Quest2 names the garden card, the third quest PlayerWithQuests builds.
        string log = PlayerWithQuests().Run(ToQuests.Concat(new[] { "press WQuestPrefab:Quest2.go", "wait 3" }).ToArray());
        // Only the log from the press onward is searched, so scenes loaded earlier cannot satisfy
        // the asserts.
        string go = log.Substring(log.IndexOf("> press WQuestPrefab:Quest2.go"));
        Assert.Contains("scene SceneLoading\npopups: \n", go); // the quests close as the map goes
        Assert.Contains("scene SceneGarden\n", go);
        Assert.DoesNotContain("PopupLevelPlay", go);
    }

    [Fact]
    public void ACardThatActivatesAsItOpensReplacesNoOtherQuestAndGoOpensTheLevelOnce()
    {
        // on the second card a waiting quest to beat the part's last level, whose new title is the first card's
        var player = Player(24, u => u["quests"] = new JArray(Quest("Beat Desmond", 8, 4, 0, true), Quest("level", 1, 25, 24, false),
            Quest("garden", 2, 1, 0, true), Quest("flowers", 6, 10, 0, false)));
        string log = player.Run(ToQuests.Concat(new[] { "press WQuestPrefab:Quest1.go", "wait 1" }).ToArray());
        // The exact line, spelled as the game logs it, must appear once: a second open would add
        // another line.
        Assert.Single(log.Split('\n'), line => line == "OnSHow PopupPlayLevel");
        JToken quests = player.UserData["quests"];
        // Types 8 and 1 still lead the list, so activating the second card displaced neither
        // quest.
        Assert.Equal(new[] { 8, 1 }, quests.Take(2).Select(q => (int)q["questType"]));
    }

    [Fact]
    public void GoOpensTheNextLevelAndSwapPutsTheNextQuestOnItsCountdown()
    {
        var player = PlayerWithQuests();
        // The first card's go opens level 21; after its popup closes, Skip(2) reopens the quests
        // from the map, and swap acts on the first card.
        string log = player.Run(ToQuests.Concat(new[] { "press WQuestPrefab.go", "wait 1", "press WPopupLevelPlay.BtnClose" })
            .Concat(ToQuests.Skip(2)).Concat(new[] { "press WQuestPrefab.swap", "wait 1" }).ToArray());
        Assert.Contains("popups: PopupLevelPlay (\"Level 21\"", log);
        // A countdown of 4 h 59 m and some seconds is the 300 minutes of the next quest's start,
        // less the run's seconds.
        Assert.Contains("popups: PopupQuests (\"4h : 59m : ", log);
        JToken quests = player.UserData["quests"];
        Assert.Equal(new[] { "balls", "garden" }, quests.Take(2).Select(q => (string)q["title"]));
        Assert.Equal(6, (int)quests[2]["questType"]); // the flowers quest, rerolled, starts in 300 minutes
        Assert.True((DateTime)quests[2]["startTime"] > DateTime.Now.AddMinutes(299));
        Assert.Equal("", (string)quests.Last["title"]);
    }
}
