using System.IO;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>The game's web service: save and load, gold owned by the server, the start without the server.</summary>
public class ServerTests
{
    const string LongAgo = "01/01/2020 00:00:00";
    static readonly string[] Pay = { "press WScenePlay.GoToMapScene", "wait 3", "press WSceneMap.BtnShowMoreLivesPopup", "wait 1" };

    /// <summary>Posts to the server as WDBWebService does: the player's ids and a list of Key/Value fields.</summary>
    /// <summary>A player once signed in to Facebook: two levels, a booster, 3 lives since long ago (on the map one comes back and the game saves).</summary>
    static void ReturningPlayer(PlayerRun player, string lastSaveTime)
    {
        player.Run();
        player.SetUserData(u =>
        {
            u["fbID"] = "100001";
            u["levelScores"] = JObject.Parse("{'1':{'pointsCollected':1000,'starsCollected':1},'2':{'pointsCollected':800,'starsCollected':1}}");
            u["boosters"] = new JArray(1, 0, 0);
            u["lives"] = 3;
            u["last5LivesTime"] = LongAgo;
            u["lastSaveTime"] = lastSaveTime;
        });
    }

    [Theory]
    [InlineData("01/01/2021 00:00:00", 2)] // the server's copy (saved after a level in 2025) is later: its boosters win
    [InlineData("01/01/2030 00:00:00", 1)] // the device's copy is later: its own win
    public void TheLaterCopyWinsAndEachLevelKeepsItsHigherScore(string deviceSaveTime, int booster1)
    {
        using var server = new GameServerRun();
        var player = server.Player();
        ReturningPlayer(player, deviceSaveTime);
        Assert.Contains((string)player.UserData["deviceID"], File.ReadAllText(server.DataFile)); // the new player reached the server
        server.Post("SaveUserData", "100001", "", "dataToUpdate", "Levels", "{\"1\":{\"pointsCollected\":3000,\"starsCollected\":3}}", "Booster1", "2", "LastSaveTime", "01/01/2025 00:00:00");
        player.Run("press WScenePlay.GoToMapScene", "wait 3");
        JObject user = player.UserData;
        Assert.Equal(3000, (int)user["levelScores"]["1"]["pointsCollected"]);
        Assert.Equal(800, (int)user["levelScores"]["2"]["pointsCollected"]);
        Assert.Equal(booster1, (int)user["boosters"][0]);
    }

    [Fact]
    public void ASpendLowersGoldToTheServersTotalAndOneBelowZeroIsRefused()
    {
        using var server = new GameServerRun();
        var player = server.Player("gold-device", 20); // 20 gold bought before
        player.Run();
        player.SetUserData(u => u["lives"] = 0);
        // at no lives the device holds 20 while the account's 12 are spent elsewhere (20 - 12 = 8): the tap's 8 - 12 is refused;
        // the device keeps the server's total with its next save, here a life for an ad
        player.Meanwhile = () => server.Post("SyncPlayerGold", "0", "gold-device", "playerData", "Gold", "-12");
        string log = player.Run(Pay[0], Pay[1], Pay[2], Pay[3], Pay[2], Pay[3], "sleep 1", "press WPopupMoreLives.payButton", "wait 2",
            "press WPopupBuyGold.Hide", "press WPopupMoreLives.watchAdButton", "wait 1");
        Assert.Single(log.Split('\n'), line => line.StartsWith("goldsync Sync failed")); // shown twice, the popup still charges once a tap
        Assert.Contains("PopupBuyGold", log);
        Assert.Equal(8, (int)player.UserData["gold"]);
        Assert.DoesNotContain("[Exception]", log);
    }

    [Fact]
    public void WithTheServerStoppedASpendShowsConnectionProblemAndGoldStays()
    {
        var player = new PlayerRun();
        player.Run();
        player.SetUserData(u => { u["gold"] = 30; u["lives"] = 0; });
        string log = player.Run(Pay[0], Pay[1], Pay[2], Pay[3], "press WPopupMoreLives.payButton", "wait 2");
        Assert.Contains("PopupInfo (\"Failed\", \"Connection problem.", log);
        Assert.Contains("PopupMoreLives (\"0\", \"30\"", log.Substring(log.LastIndexOf("popups:")));
    }

    [Fact]
    public void StartsFromTheDeviceCopyWithTheServerDown()
    {
        var player = new PlayerRun();
        ReturningPlayer(player, LongAgo);
        string log = player.Run("press WScenePlay.GoToMapScene", "wait 3");
        Assert.Contains("scene ScenePlay", log);
        Assert.Equal(800, (int)player.UserData["levelScores"]["2"]["pointsCollected"]);
        Assert.Equal(1, (int)player.UserData["boosters"][0]);
    }
}
