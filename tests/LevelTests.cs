using System.Linq;
using Xunit;

/// <summary>Playing a level: a new player takes level 1 from the map, where the opening dialogue offers it.</summary>
public class LevelTests
{
    // the map's opening dialogue ends on the level 1 popup; OK, its out animation, the level's tutorial closed
    static readonly string[] Level1 =
    {
        "press WScenePlay.GoToMapScene", "wait 20", "press WPopupLevelPlay.okPopupButton", "press WPopupLevelPlay.OnEndAnimation",
        "wait 5", "press WPopupLevelTutorial.Hide",
    };

    static string Play(PlayerRun player, params string[] commands) => player.Run(Level1.Concat(commands).ToArray());

    [Fact]
    public void LevelLoadsAndTheChainRollsInBeforeTheTutorial()
    {
        string log = Play(new PlayerRun());
        Assert.Contains("scene SceneGame", log);
        // the tutorial opens only when every path's start animation has ended and the chain has rolled in
        Assert.True(log.IndexOf("CreateBallForShooter") < log.IndexOf("popups: PopupLevelTutorial"));
    }

    [Fact]
    public void AShotIntoTheRedRunClearsItAndScores()
    {
        // level 1 opens with five red balls in front and a red ball in the shooter: aim at them and shoot, then pass
        var player = new PlayerRun();
        string log = Play(player, "tap 966 617", "press WShooterInput.MouseUp", "wait 2", "key Space", "wait 6");
        Assert.Contains("PEW", log);
        // 102700 without the shot (the instant pass clears the rest): the six reds give 300 and leave fewer to clear
        Assert.Equal(103200, (int)player.UserData["levelScores"]["1"]["pointsCollected"]);
    }

    [Fact]
    public void ABallReachingTheHoleOffersARewind()
    {
        string log = Play(new PlayerRun(), "wait 120");
        Assert.Contains("popups: PopupLevelRewind", log);
        Assert.DoesNotContain("PopupLevelComplete", log);
    }

    [Fact]
    public void LosingFocusPausesTheBallsUntilTheSettingsClose()
    {
        string log = Play(new PlayerRun(), "focus off", "wait 120", "press WPopupSettings.Hide", "wait 120");
        int resumed = log.IndexOf("> press WPopupSettings.Hide");
        Assert.True(log.IndexOf("popups: PopupSettings") < resumed);
        Assert.True(log.IndexOf("popups: PopupLevelRewind") > resumed);
    }

    [Fact]
    public void SpacePassesTheLevelAndSavesIt()
    {
        var player = new PlayerRun();
        string log = Play(player, "key Space", "wait 6");
        Assert.Contains("popups: PopupLevelComplete", log);
        Assert.Equal(3, (int)player.UserData["levelScores"]["1"]["starsCollected"]);
    }

    [Fact]
    public void ADragonflyLevelEndsWithItsBannerThenCompletes()
    {
        // level 5; the banner's out animation calls Hide
        var player = new PlayerRun();
        string log = player.Run("press WScenePlay.GoToMapScene", "wait 20", "press WSceneMap.LoadLevel 5", "press WPopupLevelPlay.okPopupButton",
            "press WPopupLevelPlay.OnEndAnimation", "wait 5", "press WPopupLevelTutorial.Hide", "key Space", "wait 3",
            "press WPopupDragonflyLevelCleared.Hide", "wait 6");
        Assert.True(log.IndexOf("popups: PopupDragonflyLevelCleared") < log.IndexOf("popups: PopupLevelComplete"));
        Assert.NotNull(player.UserData["levelScores"]["5"]);
    }
}
