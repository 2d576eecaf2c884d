using System.Linq;
using System.Text.RegularExpressions;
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
    public void AMouseReleaseWithNoTouchSwapsAndShoots()
    {
        // a mouse (the pointer moved, no touch) released on the shooter, then on the play area
        string log = Play(new PlayerRun(), "move 966 617", "press WShooterTouchReplace.MouseUp", "press WShooterInput.MouseUp", "wait 1");
        Assert.Contains("Shooter replace ball started", log);
        Assert.Contains("PEW", log);
        Assert.DoesNotContain("player: ", log);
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

    /// <summary>A player who has played the levels before it takes the level from the map.</summary>
    static string PlayFromMap(PlayerRun player, int level, params string[] commands)
    {
        player.Run();
        MapTests.Score(player, level - 1);
        return player.Run(new[] { "press WScenePlay.GoToMapScene", "wait 3", $"press WSceneMap.buttonsMap {level}", "press WPopupLevelPlay.okPopupButton",
            "press WPopupLevelPlay.OnEndAnimation", "wait 5" }.Concat(commands).ToArray());
    }

    [Fact]
    public void OnALevelWithTwoSpotsTheShooterHopsToTheOther()
    {
        // level 18's path has two shooter spots; the shooter starts on the first; and again when the level is played again
        string log = PlayFromMap(new PlayerRun(), 18, "press WShooterReplaceArea:ReplaceArea2.MouseUp", "wait 1", "key Space", "wait 8",
            "press WPopupLevelComplete.okPopupButton", "wait 3", "press WSceneMap.buttonsMap 18", "press WPopupLevelPlay.okPopupButton",
            "press WPopupLevelPlay.OnEndAnimation", "wait 5", "press WShooterReplaceArea:ReplaceArea2.MouseUp", "wait 1");
        Assert.Equal(2, Regex.Matches(log, "^scene SceneGame$", RegexOptions.Multiline).Count);
        Assert.DoesNotContain("player: ", log);
        Assert.DoesNotContain("[Exception]", log);
    }

    /// <summary>The HUD score as last shown before the command (or at the end).</summary>
    static int ScoreBefore(string log, string command = null) =>
        int.Parse(Regex.Matches(command == null ? log : log.Substring(0, log.IndexOf(command)), @"^score: (\d+)$", RegexOptions.Multiline).Last().Groups[1].Value);

    [Theory]
    [InlineData(31, "WColorBombTutorial", 3, 3650)] // 3 x 50 for the shot, then 500, 1000, 1500 bonus and 3 x 50 for each combo
    [InlineData(34, "WFireBombTutorial", 4, 6750)] // and 3000 for the fourth
    public void ACascadeOfCombosScoresBonusesAndArmsABombThatBlastsTheChain(int level, string tutorial, int combos, int bonusScore)
    {
        // the opening balls: the tutorial's button shoots into the middle pair, and each join behind matches again
        string log = PlayFromMap(new PlayerRun(), level, "press WPopupLevelTutorial.Hide", "tap 741 625", $"press {tutorial}.ConfirmButtonClicked",
            "wait 5", "tap 310 539", "press WShooterInput.MouseUp", "wait 3");
        Assert.Contains("HandleComboConunter: comboCounter = " + combos, log);
        int armed = ScoreBefore(log, "> tap 310 539");
        Assert.True(armed >= bonusScore, "score " + armed); // a random ball behind may join the last combo
        // the bomb's blast scores 1000 and 100 a ball
        Assert.True(ScoreBefore(log) >= armed + 1100, "score " + ScoreBefore(log));
    }

    [Fact]
    public void TheColourBombTutorialsButtonClickedWithTheMouseShootsWhereItPoints()
    {
        string log = PlayFromMap(new PlayerRun(), 31, "press WPopupLevelTutorial.Hide", "move 741 625", "press WColorBombTutorial.ConfirmButtonClicked", "wait 5");
        Assert.Contains("> press WColorBombTutorial.ConfirmButtonClicked\nPEW", log);
        Assert.Contains("HandleComboConunter: comboCounter = 3", log);
    }

    [Fact]
    public void ALightBoltBallIsNotSwappedOutOfTheShooter()
    {
        // level 2 gives a green ball, then a red one; the light bolt goes on the green one and stays for the shot, which
        // destroys the balls in its strip (1000 and 100 a ball)
        string log = PlayFromMap(new PlayerRun(), 2, "press WPopupLevelTutorial.Hide", "press WMain.CreateLightBall",
            "press WShooter.ReplaceBallForShootAndCurrentBall", "tap 966 617", "press WShooterInput.MouseUp", "wait 2");
        Assert.Contains("score: ", log);
        Assert.True(ScoreBefore(log) >= 1100, "score " + ScoreBefore(log));
    }

    [Fact]
    public void AFullChakraPutsTheFireChakraBallInTheShooterThatBlastsWhereItLands()
    {
        // level 15 is of one colour: a shot clears the chain (27 balls) and the chakra meter fills; the event of its
        // charged animation brings the fire-chakra ball into the shooter, shot at the chain that has rolled in again
        string log = PlayFromMap(new PlayerRun(), 15, "tap 445 607", "press WShooterInput.MouseUp", "wait 2",
            "press WChakraNew.CreateChakraBall", "wait 1", "tap 251 452", "press WShooterInput.MouseUp", "wait 2");
        Assert.Equal(1350, ScoreBefore(log, "> press WChakraNew.CreateChakraBall"));
        Assert.Equal(1350 + 1000 + 8 * 100, ScoreBefore(log)); // the eight balls within its radius, 100 each, and 1000
    }

    [Fact]
    public void ANewChainRollsInFastAfterAClearingShotThenSlowsBack()
    {
        // level 11 is of one colour: a shot clears the chain; while the new one speeds in the shooter waits
        string log = PlayFromMap(new PlayerRun(), 11, "press WPopupLevelTutorial.Hide", "tap 445 607", "press WShooterInput.MouseUp", "wait 0.5",
            "tap 445 607", "press WShooterInput.MouseUp", "wait 3", "tap 445 607", "press WShooterInput.MouseUp");
        int fast = log.IndexOf("> wait 0.5"), slow = log.LastIndexOf("> wait 3");
        Assert.Contains("startuj speedUp", log.Substring(fast));
        Assert.DoesNotContain("PEW", log.Substring(fast, slow - fast));
        Assert.Contains("PEW", log.Substring(slow));
    }

    [Theory]
    [InlineData("PopupLevelComplete", "tap 445 607", "press WShooterInput.MouseUp")] // the shot clears the one-colour chain: 1350 points, past star 1
    [InlineData("PopupLevelRewind")]
    public void WhenTheTimeOfATimedLevelRunsOutEnoughPointsComplete(string end, params string[] shot)
    {
        // level 11 gives 20 s
        string log = PlayFromMap(new PlayerRun(), 11, new[] { "press WPopupLevelTutorial.Hide" }.Concat(shot)
            .Concat(new[] { "wait 25", "press WPopupTimeIsUp.Hide", "wait 10" }).ToArray());
        int up = log.IndexOf("popups: PopupTimeIsUp");
        Assert.True(up > 0 && up < log.IndexOf("popups: " + end));
    }

    [Fact]
    public void AMissLeavesTheScreenAndTheShooterCanShootAgain()
    {
        // shot at the empty corner: a second shot waits until the first ball has left the screen
        string log = Play(new PlayerRun(), "tap 1300 60", "press WShooterInput.MouseUp", "tap 1300 60", "press WShooterInput.MouseUp", "wait 1",
            "tap 1300 60", "press WShooterInput.MouseUp");
        Assert.Equal(2, Regex.Matches(log, "^PEW$", RegexOptions.Multiline).Count);
        Assert.Contains("> wait 1\n> tap 1300 60\n> press WShooterInput.MouseUp\nPEW", log);
    }
}
