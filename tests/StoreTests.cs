/*
 * Each test drives a game client through a script of commands: "press" triggers a named button or
 * method, "wait" lets time pass. The tests then check the printed log, the player's stored user
 * data and the server's data file. Most tests script the player through its Run method. The paid
 * purchase instead starts Program.Main in-process, with input and output redirected and purchases
 * set to pay.
 */
using System;
using System.IO;
using UnityEngine.Purchasing;
using Xunit;

public class StoreTests
{
    /// <summary>
    /// Opens the gold store over the Map scene; used twice in one script and as the first input
    /// line of the paid run.
    /// </summary>
    const string OpenStore = "press WSingletonePopupController.ShowPopup PopupBuyGold Map";

    [Fact]
    public void UnpaidPurchaseShowsTheFailureAndAddsNoGold()
    {
        using var server = new GameServerRun();
        var player = server.Player();
        string log = player.Run("wait 1", "press WScenePlay.GoToMapScene", "wait 3", "press WSceneMap.buyGoldButton", "wait 1",
            "press WStoreController.BuyProduct goldpackage_2 Map", "wait 2");
        // The popup lists gold amounts with their prices; goldpackage_2 is the second pair, 55
        // gold for $4.99.
        Assert.Contains("popups: PopupBuyGold (\"10\", \"$0.99\", \"55\", \"$4.99\", \"120\", \"$9.99\", \"260\", \"$19.99\", \"550\", \"$39.99\")", log);
        Assert.Contains("PopupInfo (\"Purchase failed\", \"The payment was declined.\")", log);
        Assert.Equal(0, (int)player.UserData["gold"]);
    }

    [Fact]
    public void ShownTwiceTheStoreStartsOnePurchasePerPress()
    {
        // Showing the store twice must not start two purchases from a single button press.
        string log = new PlayerRun().Run("wait 1", OpenStore, "wait 1", OpenStore, "wait 1", "press Button:GoldPackage2.onClick", "wait 1");
        // Exact line match: the test fails if the declined line appears twice.
        Assert.Single(log.Split('\n'), line => line == "Store: purchase of goldpackage_2 declined (unpaid)");
    }

    [Fact]
    public void AtNoLivesTwelveGoldBuyFiveLives()
    {
        using var server = new GameServerRun();
        var player = server.Player();
        player.Run();
        player.SetUserData(user => user["lives"] = 0);
        // the gold to pay with: a claimed reward, credited through the server
        string log = player.Run("wait 1", "press WSingletonePopupController.ShowPopup PopupClaimReward gold 20", "press WPopupClaimReward.AnimationAction",
            "wait 1", "press WScenePlay.GoToMapScene", "wait 3", "press WSceneMap.buyLivesButton", "wait 1", "press WPopupMoreLives.payButton", "wait 2",
            "press WPopupMoreLives.Hide", "press WSceneMap.BtnShowMoreLivesPopup", "wait 1", "press WPopupMoreLives.payButton");
        // Lives 0, gold 20, refill price 12, then a timer shown as two-digit pairs.
        Assert.Matches("popups: PopupMoreLives \\(\"0\", \"20\", \"12\", \"\\d\\d:\\d\\d\"\\)", log);
        Assert.Contains("payButton is not active", log); // with lives, the popup offers no refill
        Assert.Equal(5, (int)player.UserData["lives"]);
        // The refill costs 20 - 12 = 8 gold left, and the second pay press charged nothing.
        Assert.Equal(8, (int)player.UserData["gold"]);
        // The server's data file must also show 8, so the spend reached the server.
        Assert.Contains("\"Gold\": 8", File.ReadAllText(server.DataFile));
    }

    /// <summary>
    /// The billing stand-in pays only when a test's own call sets it, so this one run is the start program run in this
    /// test's process (the only such run here: the engine and the game keep static state).
    /// </summary>
    [Fact]
    public void PaidPurchaseIsCreditedThroughTheServerAndConfirmed()
    {
        using var server = new GameServerRun();
        var player = server.Player();
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Environment.SetEnvironmentVariable("PLAYER_DATA", player.DataDir);
        Environment.SetEnvironmentVariable("WEBSERVICE_URL", server.Url);
        UnityPurchasing.TestPaysPurchases = true;
        // Each input line is one script command; the trailing newline ends the last one.
        Console.SetIn(new StringReader(OpenStore + "\nwait 1\npress WStoreController.BuyProduct goldpackage_2 Map\nwait 2\n"));
        Console.SetOut(output);
        try
        {
            Program.Main(new string[0]);
        }
        finally
        {
            // Restored in finally so a failing run leaves later tests with normal output and
            // unpaid purchases.
            Console.SetOut(console);
            UnityPurchasing.TestPaysPurchases = false;
        }
        string log = output.ToString();
        Assert.Contains("goldsync success", log);
        Assert.Contains("PopupInfo (\"Purchase complete\"", log);
        Assert.Contains("confirmed", log);
        // A paid goldpackage_2 takes gold from 0 to 55.
        Assert.Equal(55, (int)player.UserData["gold"]);
        Assert.Contains("\"Gold\": 55", File.ReadAllText(server.DataFile));
    }
}
