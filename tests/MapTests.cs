/*
 * Each test starts a fresh player with an empty Run, which writes the saved prefs, then edits the
 * saved player through Score or SetUserData, then runs map commands and checks the echoed log and
 * the saved userData. SetUserData reads PlayerPrefs.json from the data folder, so it only works
 * after a first run has created that file. Score is also used by LevelTests to make a level
 * reachable from the map. Each level entry Score writes holds 2500 points and one star, which is
 * what the chapter counts further down depend on.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>The map: level pins and parts, lives, rewards on arrival, the level-play popup, chapters.</summary>
public class MapTests
{
    /// <summary>Saves levels 1 to count as played, one star each.</summary>
    internal static void Score(PlayerRun player, int count) => player.SetUserData(user => user["levelScores"] =
        JObject.FromObject(Enumerable.Range(1, count).ToDictionary(i => i.ToString(), i => new { pointsCollected = 2500, starsCollected = 1 })));

    [Fact]
    public void PinsOpenOneByOneAndAFinishedPartOpensTheNext()
    {
        var player = new PlayerRun();
        // With no commands, this run only starts the program so it saves its prefs; Score would
        // otherwise have no file to read.
        player.Run();
        // Levels 1 to 10 played means part 1 is finished and level 11 is the next open pin.
        Score(player, 10);
        string log = player.Run("press WScenePlay.GoToMapScene", "wait 1", "press WSceneMap.buttonsMap 12", "press WSceneMap.buttonsMap 11",
            "press WSceneMap.LoadMapPart 1", "wait 1", "press WSceneMap.buttonsMap 10");
        // part 1 is done, so the map opens on part 2 with level 11 open and 12 locked; part 1 has every level open
        Assert.Contains("path = Game/LevelsDataJSON/levelsData2", log);
        // The locked pin's refusal must be the very next line after its command, so the pin press
        // itself is what was turned down.
        Assert.Contains("> press WSceneMap.buttonsMap 12\nplayer: LevelBtn_12 is not active\n", log);
        Assert.Contains("popups: PopupLevelPlay (\"Level 11\"", log);
        // Looking only after LoadMapPart 1 proves the level 10 popup came from part 1 loaded by
        // hand, not from the map the program opened on.
        Assert.Contains("popups: PopupLevelPlay (\"Level 10\"", log.Substring(log.IndexOf("> press WSceneMap.LoadMapPart 1")));
    }

    [Fact]
    public void HoldingTheSwitchAtThePartsEdgeLoadsThePartBefore()
    {
        var player = new PlayerRun();
        player.Run();
        Score(player, 10);
        // The map opens on part 2 here (part 1 is done), so holding Switch_1 must bring back part
        // 1 for pin 10 to answer.
        string log = player.Run("press WScenePlay.GoToMapScene", "wait 1", "press WLoadingMapIndicator:Switch_1.OnPointerDown", "wait 1",
            "press WSceneMap.buttonsMap 10");
        Assert.Contains("popups: PopupLevelPlay (\"Level 10\"", log);
    }

    [Fact]
    public void ALifeComesBackEvery30MinutesAndInfinityLivesCountAsFull()
    {
        var player = new PlayerRun();
        player.Run();
        // The round trip through ToString drops the fraction of a second, so the saved time can
        // later be compared for exact equality.
        DateTime then = DateTime.Parse(DateTime.Now.AddMinutes(-45).ToString());
        player.SetUserData(user => { user["lives"] = 3; user["last5LivesTime"] = then.ToString(); });
        player.Run("press WScenePlay.GoToMapScene", "wait 2");
        Assert.Equal(4, (int)player.UserData["lives"]);
        // 45 minutes at 3 lives: one 30-minute step gives 4 lives, and the timer moves on by
        // exactly 30 minutes, not to now, so the 15 minutes left over still count toward the next
        // life.
        Assert.Equal(then.AddMinutes(30), DateTime.Parse((string)player.UserData["last5LivesTime"]));
        // No lives but an infinity end an hour ahead: the pin still opens the play popup, unlike
        // the 0-lives case in the pin test below.
        player.SetUserData(user => { user["lives"] = 0; user["infinityLivesEndTime"] = DateTime.Now.AddHours(1).ToString(); });
        Assert.Contains("popups: PopupLevelPlay (\"Level 1\"", player.Run("press WScenePlay.GoToMapScene", "wait 1", "press WSceneMap.buttonsMap 1"));
    }

    [Fact]
    public void BeatingDesmondOnAPartsLastLevelCompletesItThenTheNextPartsStoryOffersItsFirstLevel()
    {
        // level 10 has one stand of one hit; the boss's teleport event puts him on it, his lose animation's event ends
        var player = new PlayerRun();
        player.Run();
        Score(player, 9);
        // TPin and ShowWinPopup are pressed by hand as the animation events the opening comment
        // names; the 60 seconds let the chain run on after the boss is beaten.
        string log = player.Run("press WScenePlay.GoToMapScene", "wait 1", "press WSceneMap.buttonsMap 10", "press WPopupLevelPlay.okPopupButton",
            "press WPopupLevelPlay.OnEndAnimation", "wait 5", "press WPopupLevelTutorial.Hide", "press WDesmondCahracter.TPin", "wait 1",
            "tap 389 249", "press WShooterInput.MouseUp", "wait 60", "press WDesmondCahracter.ShowWinPopup", "wait 8",
            "press WPopupLevelComplete.okPopupButton", "wait 20");
        Assert.DoesNotContain("PopupLevelRewind", log); // the chain no longer counts once he is beaten
        // A single shot onto the stand leaves 2000 as the level's whole score.
        Assert.Equal(2000, (int)player.UserData["levelScores"]["10"]["pointsCollected"]); // the stand's bonus
        string map = log.Substring(log.IndexOf("> press WPopupLevelComplete.okPopupButton"));
        Assert.Contains("path = Game/LevelsDataJSON/levelsData2", map);
        Assert.Contains("dialogue: It is so dark in this forest.\n", map);
        // An empty dialogue line marks the story's end, which must come before the level 11 popup
        // is offered.
        Assert.True(map.IndexOf("dialogue: \n") < map.IndexOf("popups: PopupLevelPlay (\"Level 11\""));
    }

    /// <summary>From the map: the level lost (the chain reaches the hole, rewind and failed closed, then the level popup), back on the map.</summary>
    static string[] Lose(int level, params string[] tutorial) => new[] { $"press WSceneMap.buttonsMap {level}", "press WPopupLevelPlay.okPopupButton",
        "press WPopupLevelPlay.OnEndAnimation", "wait 5" }.Concat(tutorial).Concat(new[] { "wait 40", "press WPopupLevelRewind.closePopupButton",
        "press WPopupLevelRewind.ClosePopup", "wait 10", "press WPopupLevelFailed.closePopupButton", "press WPopupLevelFailed.Hide",
        "press WPopupLevelPlay.closePopupButton", "press WPopupLevelPlay.OnEndAnimation", "wait 3", $"press WSceneMap.buttonsMap {level}" }).ToArray();

    [Fact]
    public void LosingALevelBringsBackThePartThatHoldsItsPin()
    {
        // level 15 lies in the middle of part 2; level 10, Desmond's, ends part 1 (which the parts count with part 2)
        var player = new PlayerRun();
        player.Run();
        Score(player, 14);
        // Level 15 is lost first, its popup closed with BtnClose, part 1 loaded by hand, then
        // level 10 is lost, with its tutorial closed as it opens.
        string log = player.Run(new[] { "press WScenePlay.GoToMapScene", "wait 3" }.Concat(Lose(15)).Concat(new[] { "press WPopupLevelPlay.BtnClose",
            "press WSceneMap.LoadMapPart 1", "wait 1" }).Concat(Lose(10, "press WPopupLevelTutorial.Hide")).ToArray());
        // Each Lose presses closePopupButton once, so after Skip(1) there is one piece per lost
        // level, each holding what the map did after that loss.
        string[] backOnMap = log.Split("> press WPopupLevelPlay.closePopupButton\n").Skip(1).ToArray();
        Assert.Contains("path = Game/LevelsDataJSON/levelsData2\n", backOnMap[0]);
        Assert.Contains("popups: PopupLevelPlay (\"Level 15\"", backOnMap[0]);
        // After losing level 10, part 2's data is not loaded again, since level 10's pin lies in
        // part 1.
        Assert.DoesNotContain("levelsData2", backOnMap[1]);
        Assert.Contains("popups: PopupLevelPlay (\"Level 10\"", backOnMap[1]);
        Assert.DoesNotContain("[Exception]", log);
    }

    [Fact]
    public void AFirstClearOfLevel19LeadsToTheClaimRewardAndItsBoosters()
    {
        var player = new PlayerRun();
        player.Run();
        Score(player, 18);
        string log = player.Run("press WScenePlay.GoToMapScene", "wait 1", "press WSceneMap.buttonsMap 19", "press WPopupLevelPlay.okPopupButton",
            "press WPopupLevelPlay.OnEndAnimation", "wait 5", "press WPopupLevelTutorial.Hide", "wait 1", "press WBoosterUnlockedTutorial.ConfirmButtonClicked",
            "press WPopupLevelTutorial.Hide", "key Space", "wait 8", "press WPopupLevelComplete.okPopupButton", "wait 8",
            "press WPopupClaimReward.okPopupButton", "press WPopupClaimReward.AnimationAction", "wait 1");
        string map = log.Substring(log.IndexOf("> press WPopupLevelComplete.okPopupButton"));
        // The popup's texts must match exactly: the booster's description and the amount granted.
        Assert.Contains("popups: PopupClaimReward (\"Strikes the marbles in a line.\", \"Thunderbolt x 3\")\n", map);
        Assert.Contains("popups: PopupLevelPlay (\"Level 20\"", map.Substring(map.IndexOf("> press WPopupClaimReward.AnimationAction")));
        // The second booster slot holds the three granted by the claim.
        Assert.Equal(3, (int)player.UserData["boosters"][1]);
    }

    [Fact]
    public void APinShowsTheLevelsGoalAndRankingAndPlayStartsIt()
    {
        var player = new PlayerRun();
        player.Run();
        Score(player, 11);
        string log = player.Run("press WScenePlay.GoToMapScene", "wait 1", "press WSceneMap.buttonsMap 11", "press WPopupLevelPlay.okPopupButton",
            "press WPopupLevelPlay.OnEndAnimation", "wait 1");
        string popup = log.Substring(log.IndexOf("popups: PopupLevelPlay"));
        // Only the popup's own line is kept, so the count below does not pick up numbers from
        // later lines.
        popup = popup.Substring(0, popup.IndexOf('\n'));
        Assert.StartsWith("popups: PopupLevelPlay (\"Level 11\", \"Connect\", \"Score before the time runs out!\"", popup);
        // Exactly ten quoted whole numbers on that line.
        Assert.Equal(10, Regex.Matches(popup, "\"\\d+\"").Count);
        Assert.Contains("scene SceneGame", log);
        // Zero lives and no infinity time: the same pin now opens the more-lives popup instead.
        player.SetUserData(user => user["lives"] = 0);
        Assert.Contains("popups: PopupMoreLives", player.Run("press WScenePlay.GoToMapScene", "wait 1", "press WSceneMap.buttonsMap 11"));
    }

    [Fact]
    public void ChaptersListTheirStateAndEnteringOneLoadsItsPart()
    {
        var player = new PlayerRun();
        player.Run();
        Score(player, 11);
        string log = player.Run("press WScenePlay.GoToMapScene", "wait 1", "press WSceneMap.chaptersButton", "press WChapter.chapterenterButton",
            "wait 1", "press WSceneMap.buttonsMap 1");
        // With 11 levels at one star each: chapter 1 holds 10 stars of 30 (10 levels x 3) and
        // chapter 2 holds 1 of 45 (15 levels x 3); the later chapters show their names only.
        Assert.Contains("popups: PopupChapters (\"Enchanted Woods\", \"LEVELS 1-10\", \"10/30\", \"The Forest of Neverending Night\", " +
            "\"LEVELS 11-25\", \"1/45\", \"The Valley of the Enchanted Lillies\", \"The Shaman Marshes\", \"Abandoned Village\")\n", log);
        Assert.Contains("> press WChapter.chapterenterButton\n", log);
        Assert.Contains("popups: PopupLevelPlay (\"Level 1\"", log);
    }
}
