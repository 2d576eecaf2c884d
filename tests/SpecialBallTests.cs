using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Power-up and special balls, each on a level whose data makes it certain: balls of one colour (so the shooter's
/// ball matches any plain ball) and the special ball on every ball it may take.
/// </summary>
public class SpecialBallTests
{
    /// <summary>A player past the levels before it plays the level from the map; the commands start 8.5 s after the level opens.</summary>
    static string Play(PlayerRun player, int level, params string[] commands)
    {
        player.Run();
        MapTests.Score(player, level - 1);
        return player.Run(new[] { "press WScenePlay.GoToMapScene", "wait 3", $"press WSceneMap.LoadLevel {level}", "press WPopupLevelPlay.okPopupButton",
            "press WPopupLevelPlay.OnEndAnimation", "wait 8.5" }.Concat(commands).ToArray());
    }

    static string Play(int level, params string[] commands) => Play(new PlayerRun(), level, commands);

    /// <summary>Aims at the screen point and shoots.</summary>
    static string[] Shot(int x, int y) => new[] { $"tap {x} {y}", "press WShooterInput.MouseUp" };

    /// <summary>The HUD score as last shown (0 before any).</summary>
    static int Score(string log) => Regex.Matches(log, @"^score: (\d+)$", RegexOptions.Multiline).Select(m => int.Parse(m.Groups[1].Value)).LastOrDefault();

    [Theory]
    [InlineData(22, 22, "PopupLevelRewind")] // stop: the left chain is shot away, the right one stands 6 s (it reaches the hole in 20 s without)
    [InlineData(26, 22, "PopupLevelRewind")] // reverse: the right one rolls back 6 s (16 s without)
    [InlineData(18, 21, "PopupLevelRewind")] // slow (20 s without)
    [InlineData(27, 24, "PopupTimeIsUp")] // plus5 on a timed level of 30 s: 5 s more (22 s left without)
    public void DestroyingAPowerUpBallHoldsTheChainBackOrAddsTime(int level, int seconds, string popup)
    {
        // every ball carries the level's power-up; the shot clears a whole chain, and with it the power-up balls
        string log = Play(level, Shot(level == 27 ? 618 : 586, level == 27 ? 632 : 409).Concat(new[] { $"wait {seconds}", "wait 10" }).ToArray());
        Assert.True(log.IndexOf("popups: " + popup) > log.LastIndexOf("> wait 10"));
    }

    [Fact]
    public void ADragonflyWhoseBallIsLastFliesAwayForAThousandAndClearsTheLevel()
    {
        // the eleventh ball carries the level's one dragonfly: the shot clears the ten ahead of it; it runs the path,
        // and its fly-away animation's event scores it
        var player = new PlayerRun();
        string log = Play(player, 14, Shot(1080, 347).Concat(new[] { "wait 3", "press WDragonFlyBall.flyAway", "wait 2",
            "press WPopupDragonflyLevelCleared.Hide", "wait 8" }).ToArray());
        Assert.True(log.IndexOf("popups: PopupDragonflyLevelCleared") < log.IndexOf("popups: PopupLevelComplete"));
        Assert.Equal(11 * 50 + 1000, (int)player.UserData["levelScores"]["14"]["pointsCollected"]);
    }

    [Fact]
    public void DestroyedFirefliesFlyToAPlainBallAndPopItsRun()
    {
        // all balls carry fireflies but the first (plain) and the eleventh (the dragonfly): the shot clears the 26
        // behind the dragonfly, whose fireflies pop the plain ball's run of ten ahead of it
        string log = Play(39, Shot(618, 632).Concat(new[] { "wait 3" }).ToArray());
        Assert.Equal((26 + 1 + 10) * 50, Score(log));
    }

    [Fact]
    public void AShotAtAMineBlowsUpTheMinesNextToItOneAfterAnother()
    {
        // a chain of 28 mines, which no colour matches
        string log = Play(7, Shot(618, 632).Concat(new[] { "wait 1" }).ToArray());
        Assert.Equal((28 + 1) * 50, Score(log));
    }

    [Fact]
    public void AShotLandingBetweenSkullsRemovesBoth()
    {
        string log = Play(23, Shot(1080, 347).Concat(new[] { "wait 2" }).ToArray());
        Assert.Equal(2 * 50, Score(log));
    }

    [Fact]
    public void PearlsTakeTheColourOfTheRunDestroyedNextToThem()
    {
        // pearls but for the first ball (plain) and the dragonfly: two shots make the plain ball a run of three; its
        // nine pearls turn red and the third shot clears them
        string log = Play(24, Shot(1140, 270).Concat(new[] { "wait 0.6" }).Concat(Shot(1130, 245)).Concat(new[] { "wait 1" })
            .Concat(Shot(1157, 371)).Concat(new[] { "wait 2" }).ToArray());
        Assert.Equal(3 * 50 + 10 * 50, Score(log));
    }

    [Fact]
    public void AHitTakesOneLayerOfIceOffAFrozenBall()
    {
        // every ball has one layer: the first shot thaws the ball it hits (two plain balls, no match), the second matches
        string log = Play(53, Shot(1080, 347).Concat(new[] { "wait 1" }).Concat(Shot(1040, 283)).Concat(new[] { "wait 1" }).ToArray());
        Assert.Equal(0, Score(log.Substring(0, log.LastIndexOf("> tap"))));
        Assert.Equal(3 * 50, Score(log));
    }

    [Fact]
    public void TheSnowballHoleFreezesTheChainSoAShotOnlyChipsIce()
    {
        // the hole throws snow (four layers) twenty times a second at the chain; 10 s later a shot destroys nothing
        string log = Play(66, new[] { "wait 10" }.Concat(Shot(1147, 526)).Concat(new[] { "wait 2" }).ToArray());
        Assert.Contains("PEW", log);
        Assert.Equal(0, Score(log));
    }

    [Fact]
    public void AFlowerBehindTheChainGivesFiveHundredToTheShotThatReachesIt()
    {
        // 20 s in, a flower opens at the left edge behind the left chain's head: the first shot clears that chain, the
        // second reaches the flower
        string log = Play(22, new[] { "wait 13" }.Concat(Shot(25, 318)).Concat(new[] { "wait 1" }).Concat(Shot(25, 318)).Concat(new[] { "wait 3" }).ToArray());
        Assert.Equal(16 * 50, Score(log.Substring(0, log.LastIndexOf("> tap"))));
        Assert.Equal(16 * 50 + 500, Score(log));
        Assert.DoesNotContain("[Exception]", log);
    }

    [Fact]
    public void FlowersOpenWhenALevelEndsLeaveTheNextPlayItsFlowers()
    {
        // level 22 is passed (Space) while a flower is open, twice, then played again; a press on a flower's field
        // answers "no method" while one is open ("no live WFlowerNew" when none)
        string[] again = { "key Space", "wait 0.5", "press WPopupLevelComplete.okPopupButton", "wait 3", "press WSceneMap.LoadLevel 22",
            "press WPopupLevelPlay.okPopupButton", "press WPopupLevelPlay.OnEndAnimation", "wait 27", "press WFlowerNew.positionIndexOnLevel" };
        string log = Play(22, new[] { "wait 14.5", "press WFlowerNew.positionIndexOnLevel" }.Concat(again).Concat(again).ToArray());
        Assert.Equal(3, Regex.Matches(log, "no method WFlowerNew").Count);
    }

    [Fact]
    public void AShotTakesTheGummyCoatsOffAndTheNextClearsTheBareChain()
    {
        // every ball is coated: the shot at the chain's head only takes the coats off (no clear, so no new chain
        // speeds in); the second shot clears the bare chain
        string log = Play(68, Shot(530, 118).Concat(new[] { "wait 2" }).Concat(Shot(680, 150)).Concat(new[] { "wait 2" }).ToArray());
        string first = log.Substring(0, log.LastIndexOf("> tap"));
        Assert.DoesNotContain("startuj speedUp", first);
        Assert.Contains("startuj speedUp", log.Substring(first.Length));
        Assert.True(Score(log) > Score(first));
    }

    [Fact]
    public void ADesmondStandOfTwoHitPointsStandsAfterOneHitAndFallsAtTheSecond()
    {
        // level 25 has one stand of two hits, 1000 points each, and the boss jumps at every hit (with one stand, he stays);
        // the boss's teleport event puts him on it
        var player = new PlayerRun();
        string log = Play(player, 25, new[] { "press WDesmondCahracter.TPin", "wait 1" }.Concat(Shot(389, 249)).Concat(new[] { "wait 3" })
            .Concat(Shot(389, 249)).Concat(new[] { "wait 3", "press WDesmondCahracter.ShowWinPopup", "wait 2" }).ToArray());
        string first = log.Substring(0, log.LastIndexOf("> tap"));
        Assert.Equal(1000, Score(first));
        Assert.DoesNotContain("PopupLevelComplete", first);
        // the game's line when the boss's stand index has run past the stands, so a hit goes astray
        Assert.DoesNotContain("znaci da je u medjuvremenu unisten taj stand", log);
        Assert.Equal(2000, (int)player.UserData["levelScores"]["25"]["pointsCollected"]);
    }
}

/// <summary>Boosters: cancelling one, and the free one on its unlock level.</summary>
public class BoosterCancelAndFreeTests
{
    static string Play(PlayerRun player, int level, int[] boosters, params string[] commands)
    {
        player.Run();
        MapTests.Score(player, level - 1);
        player.SetUserData(u => u["boosters"] = new Newtonsoft.Json.Linq.JArray(boosters));
        return player.Run(new[] { "press WScenePlay.GoToMapScene", "wait 3", $"press WSceneMap.LoadLevel {level}", "press WPopupLevelPlay.okPopupButton",
            "press WPopupLevelPlay.OnEndAnimation", "wait 8" }.Concat(commands).ToArray());
    }

    [Fact]
    public void ACancelledBoosterPutsTheBallBackAndCostsNothing()
    {
        // the Thunderbolt is armed, then cancelled: the shot is the shooter's own ball, and no bolt strikes (its event finds none)
        var player = new PlayerRun();
        Play(player, 46, new[] { 2, 2, 2 }, "press WHUD.BoosterButtonClicked 2", "wait 1", "press WHUD.CancelBoosterButtonClicked",
            "tap 300 448", "press WShooterInput.MouseUp", "press WThunderBallBooster.DestroyAngle", "wait 1", "key Space", "wait 8");
        Assert.Equal(new[] { 2, 2, 2 }, player.UserData["boosters"].ToObject<int[]>());
    }

    [Fact]
    public void OnItsUnlockLevelTheThunderboltIsGivenAndFree()
    {
        // level 19: its unlock tutorial gives one and arms it; used twice, it is still there for the second
        string log = Play(new PlayerRun(), 19, new[] { 0, 0, 0 }, "press WPopupLevelTutorial.Hide", "wait 1", "press WBoosterUnlockedTutorial.ConfirmButtonClicked",
            "press WPopupLevelTutorial.Hide", "wait 1", "tap 966 617", "press WShooterInput.MouseUp", "press WThunderBallBooster.DestroyAngle", "wait 2",
            "press WHUD.BoosterButtonClicked 2", "wait 1", "tap 966 617", "press WShooterInput.MouseUp", "press WThunderBallBooster.DestroyAngle", "wait 2");
        Assert.DoesNotContain("PopupBuyBoosters", log);
        Assert.Equal(2, Regex.Matches(log, "^> press WThunderBallBooster.DestroyAngle\\n(?!player:)", RegexOptions.Multiline).Count);
    }

    [Fact]
    public void OnItsUnlockLevelABoughtShockwaveArmedAndCancelledLeavesThePlainBall()
    {
        // level 28 with two bought: armed while the chain rolls in (its first use) and cancelled, then the tutorial arms
        // it again and that is cancelled too; the ball is a plain one, so it joins the chain and the shooter shoots again
        var player = new PlayerRun();
        player.Run();
        MapTests.Score(player, 27);
        player.SetUserData(u => u["boosters"] = new Newtonsoft.Json.Linq.JArray(0, 0, 2));
        string log = player.Run("press WScenePlay.GoToMapScene", "wait 3", "press WSceneMap.LoadLevel 28", "press WPopupLevelPlay.okPopupButton",
            "press WPopupLevelPlay.OnEndAnimation", "wait 0.5", "press WHUD.boosterBtns 2", "press WHUD.CancelBoosterButtonClicked", "wait 3",
            "press WPopupLevelTutorial.Hide", "wait 1", "press WBoosterUnlockedTutorial.ConfirmButtonClicked", "press WPopupLevelTutorial.Hide",
            "wait 1", "press WHUD.CancelBoosterButtonClicked", "tap 90 300", "press WShooterInput.MouseUp", "wait 2", "tap 90 300",
            "press WShooterInput.MouseUp", "wait 1");
        Assert.Equal(2, Regex.Matches(log, "^PEW$", RegexOptions.Multiline).Count);
    }
}
