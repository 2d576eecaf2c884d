using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>
/// Boosters on level 46 (all three unlocked): using one, and buying one with gold when none are left. Its balls are of
/// one colour, so a run is certain: random colours made a combo now and then roll balls off the path's start, and
/// those come back in after the instant pass, so the level never ended.
/// </summary>
public class BoosterTests
{
    /// <summary>A player who has cleared levels 1-45, with these boosters and gold, on level 46 once its chain has rolled in.</summary>
    static PlayerRun AtLevel46(PlayerRun player, int[] boosters, int gold, params string[] commands)
    {
        player.Run();
        player.SetUserData(u =>
        {
            u["levelScores"] = new JObject(Enumerable.Range(1, 45).Select(i => new JProperty(i.ToString(), JObject.Parse("{'pointsCollected':1000,'starsCollected':1}"))));
            u["boosters"] = new JArray(boosters);
            u["gold"] = gold;
        });
        return player;
    }

    static readonly string[] Level46 =
    {
        "press WScenePlay.GoToMapScene", "wait 3", "press WSceneMap.LoadLevel 46", "press WPopupLevelPlay.okPopupButton",
        "press WPopupLevelPlay.OnEndAnimation", "wait 8",
    };

    [Theory]
    [InlineData(1, "press WShooterInput.MouseUp", "wait 2")] // Superstorm zaps every second ball when shot
    [InlineData(2, "press WShooterInput.MouseUp", "press WThunderBallBooster.DestroyAngle")] // Thunderbolt: its animation's event
    [InlineData(3, "press WShooterInput.MouseUp", "wait 1", "press WBooster3Bomb.DestroyBalls", "press WBooster3Bomb.DestroyMe")] // Shockwave on the chain it hits
    public void ABoosterShotAtTheLeftChainDestroysBallsAndTakesOneFromStock(int booster, params string[] shot)
    {
        var player = AtLevel46(new PlayerRun(), new[] { 2, 2, 2 }, 0);
        // aim left, at the left path's chain; then pass the level (alone the pass scores 101200)
        player.Run(Level46.Concat(new[] { "press WHUD.BoosterButtonClicked " + booster, "wait 1", "tap 300 448" }).Concat(shot)
            .Concat(new[] { "wait 1", "key Space", "wait 8" }).ToArray());
        Assert.True((int)player.UserData["levelScores"]["46"]["pointsCollected"] > 101200);
        Assert.Equal(1, (int)player.UserData["boosters"][booster - 1]);
    }

    [Fact]
    public void WithNoneLeftTheBuyPopupSpendsGoldOnTheServerAndGivesThree()
    {
        using var server = new GameServerRun();
        var player = server.Player("booster-buyer", 30); // 30 gold bought before
        AtLevel46(player, new[] { 0, 0, 0 }, 30);
        string log = player.Run(Level46.Concat(new[] { "press WHUD.boosterBtns 1", "wait 1", "press WPopupBuyBoosters.okPopupButton", "wait 2" }).ToArray());
        Assert.Contains("popups: PopupBuyBoosters (\"Destroys all the marbles in its way!\", \"THUNDERBOLT\", \"25\")", log);
        Assert.Equal(new[] { 0, 3, 0 }, player.UserData["boosters"].ToObject<int[]>());
        Assert.Equal(5, (int)player.UserData["gold"]);
    }

    [Fact]
    public void ShownTwiceTheBuyPopupBuysOncePerPress()
    {
        using var server = new GameServerRun();
        var player = server.Player("booster-buyer", 60);
        AtLevel46(player, new[] { 0, 0, 0 }, 60);
        player.Run(Level46.Concat(new[] { "press WHUD.boosterBtns 1", "press WHUD.boosterBtns 1", "wait 1", "press WPopupBuyBoosters.okPopupButton", "wait 2" }).ToArray());
        Assert.Equal(new[] { 0, 3, 0 }, player.UserData["boosters"].ToObject<int[]>());
        Assert.Equal(35, (int)player.UserData["gold"]);
    }

    [Theory]
    [InlineData(10, "PopupBuyGold")] // 10 gold is less than the price (25)
    [InlineData(30, "PopupInfo (\"Failed\", \"Connection problem.")] // enough gold, but no server
    public void BuyingWithoutEnoughGoldOrOfflineBuysNothing(int gold, string shown)
    {
        var player = AtLevel46(new PlayerRun(), new[] { 0, 0, 0 }, gold);
        string log = player.Run(Level46.Concat(new[] { "press WHUD.BoosterButtonClicked 3", "wait 1", "press WPopupBuyBoosters.okPopupButton", "wait 2" }).ToArray());
        Assert.Contains(shown, log.Substring(log.IndexOf("> press WPopupBuyBoosters")));
        Assert.Equal(new[] { 0, 0, 0 }, player.UserData["boosters"].ToObject<int[]>());
        Assert.Equal(gold, (int)player.UserData["gold"]);
    }
}
