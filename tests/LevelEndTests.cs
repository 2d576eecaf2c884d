using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>How a level ends: complete, failed, rewind, time is up, exit (the debug Space key passes a level).</summary>
public class LevelEndTests
{
    // a new player: the map's opening dialogue ends on the level 1 popup; OK, its out animation, the level's tutorial closed
    static string[] Level1(params string[] then) => new[]
    {
        "press WScenePlay.GoToMapScene", "wait 20", "press WPopupLevelPlay.okPopupButton", "press WPopupLevelPlay.OnEndAnimation",
        "wait 5", "press WPopupLevelTutorial.Hide",
    }.Concat(then).ToArray();

    // a player past the given levels, the garden built once (so its unlock does not come first), playing the next one
    static PlayerRun Past(int levels, JObject best = null)
    {
        var player = GardenTests.Player(levels);
        player.SetUserData(u => { u["garden"]["totalUpgrades"] = 1; if (best != null) u["levelScores"][levels.ToString()] = best; });
        return player;
    }

    static string[] Play(int level, params string[] then) => new[]
    {
        "press WScenePlay.GoToMapScene", "wait 3", $"press WSceneMap.LoadLevel {level}", "wait 1", "press WPopupLevelPlay.BtnGoToGameScene", "wait 5",
    }.Concat(then).ToArray();

    static string After(string log, string command) => log.Substring(log.IndexOf("> " + command));

    [Fact]
    public void FirstClearIsSavedOnTheServerAndTheMapOffersTheNextLevel()
    {
        using var server = new GameServerRun();
        var player = server.Player();
        player.Env["DEVICE_ID"] = "end-device";
        string log = player.Run(Level1("key Space", "wait 6", "press WPopupLevelComplete.retryPopupButton", "press WPopupLevelComplete.okPopupButton", "wait 8"));
        Assert.Contains("retryPopupButton is not active", log); // retry is offered only on a replay short of three stars
        Assert.Contains("scene SceneMap\n", After(log, "press WPopupLevelComplete.okPopupButton"));
        Assert.Contains("popups: PopupLevelPlay (\"Level 2\"", After(log, "press WPopupLevelComplete.okPopupButton"));
        var levels = JObject.Parse((string)JObject.Parse(File.ReadAllText(server.DataFile))["Devices"]["end-device"]["Levels"]);
        Assert.Equal(3, (int)levels["1"]["starsCollected"]);
    }

    [Fact]
    public void ShortOfTheFirstStarTheLevelIsSavedWithNoStar()
    {
        // one shot clears the red run (300 points); the popup opens as the win animation's event does
        var player = new PlayerRun();
        player.Run(Level1("tap 966 617", "press WShooterInput.MouseUp", "wait 2", "press WSceneGame.OpenPopupLevelComplete", "wait 2"));
        Assert.Equal(300, (int)player.UserData["levelScores"]["1"]["pointsCollected"]);
        Assert.Equal(0, (int)player.UserData["levelScores"]["1"]["starsCollected"]);
    }

    [Fact]
    public void AReplayKeepsTheBestScoreRanksItAmongFriendsAndRetryPlaysAgain()
    {
        // one shot on timed level 11 scores 1350 (one star) before the time is up, so retry is offered
        var player = Past(11, new JObject { ["pointsCollected"] = 200000, ["starsCollected"] = 3 });
        string log = player.Run(Play(11, "press WPopupLevelTutorial.Hide", "tap 966 617", "press WShooterInput.MouseUp", "wait 25",
            "press WPopupTimeIsUp.Hide", "wait 6", "press WPopupLevelComplete.ShowFriendsScore", "wait 1", "press WPopupLevelComplete.retryPopupButton", "wait 3"));
        Assert.Contains("\"Me\", \"200000\"", log);
        Assert.Equal(2, log.Split("EvLevelStart 0 {lvl=11,").Length - 1);
        Assert.Equal(200000, (int)player.UserData["levelScores"]["11"]["pointsCollected"]);
    }

    [Fact]
    public void FailingOnTheLastLifeSavesNoLivesAndOffersMoreLives()
    {
        var player = new PlayerRun();
        player.Run();
        player.SetUserData(u => u["lives"] = 1);
        // the chain reaches the hole; the rewind is closed (its out animation calls ClosePopup), the balls drain
        string log = player.Run(Level1("wait 120", "press WPopupLevelRewind.closePopupButton", "press WPopupLevelRewind.ClosePopup", "wait 10",
            "press WPopupLevelFailed.closePopupButton", "press WPopupLevelFailed.Hide", "wait 1"));
        Assert.Contains("popups: PopupLevelFailed (\"Level failed\")", log);
        Assert.Contains("popups: PopupMoreLives", After(log, "press WPopupLevelFailed.Hide"));
        Assert.Equal(0, (int)player.UserData["lives"]);
    }

    [Fact]
    public void RewindsArePaidThroughTheServerAtARisingPriceAndPlayGoesOn()
    {
        using var server = new GameServerRun();
        var player = server.Player("rewind-device", 30); // 30 gold bought before
        string[] pay = { "wait 120", "press WPopupLevelRewind.payPopupButton", "wait 1", "press WPopupLevelRewind.ClosePopup" };
        string log = player.Run(Level1(pay.Concat(pay).ToArray()));
        // 9, then 12 (the popup shows the gold and the price): the chain went back and came to the hole again
        Assert.Contains("popups: PopupLevelRewind (\"30\", \"9\")", log);
        Assert.Contains("popups: PopupLevelRewind (\"21\", \"12\")", log);
        Assert.Equal(2, log.Split("EvRewind 0 {type=gold").Length - 1);
        Assert.Equal(9, (int)player.UserData["gold"]);
        Assert.DoesNotContain("PopupLevelFailed", log);
    }

    [Fact]
    public void TimeIsUpOnAWonTimedLevelThenItCompletes()
    {
        var player = Past(15);
        string log = player.Run(Play(16, "key Space", "wait 3", "press WPopupTimeIsUp.Hide", "wait 6"));
        Assert.True(log.IndexOf("popups: PopupTimeIsUp") < log.IndexOf("popups: PopupLevelComplete (\"Level 16\""));
        Assert.Equal(3, (int)player.UserData["levelScores"]["16"]["starsCollected"]);
    }

    [Fact]
    public void BackKeyAsksToExitStayingResumesQuittingCostsALife()
    {
        var player = new PlayerRun();
        string log = player.Run(Level1("key Escape", "press WPopupExitLevel.playPopupButton", "press WPopupExitLevel.OnEndAnimation", "wait 120",
            "press WPopupLevelRewind.freePopupButton", "press WPopupLevelRewind.ClosePopup",
            "key Escape", "press WPopupExitLevel.quitPopupButton", "press WPopupExitLevel.OnEndAnimation", "wait 3"));
        Assert.Contains("popups: PopupLevelRewind", After(log, "press WPopupExitLevel.OnEndAnimation")); // play went on
        Assert.Contains("scene SceneMap", After(log, "press WPopupExitLevel.quitPopupButton"));
        Assert.Equal(4, (int)player.UserData["lives"]);
    }
}
