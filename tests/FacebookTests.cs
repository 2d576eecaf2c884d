/*
 * Plays Facebook sign-in, ranking, invites and lives with one or two players and checks their
 * logs, their saved user data and the server's data file. Player sets each run's device id and
 * Facebook user through the environment, and server.Player sets the game server's address, so two
 * players in one test share that server's data. Tests with no server use a bare PlayerRun. The
 * tests rely on later runs of the same PlayerRun seeing data changed with SetUserData between
 * runs.
 */
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>Players on their own devices, each signed in as a user of stubs/Facebook/fbusers.json, one game server.</summary>
public class FacebookTests
{
    const string SignIn = "press WScenePlay.ConnectToFacebook", ToMap = "press WScenePlay.GoToMapScene";

    static PlayerRun Player(GameServerRun server, string device, string fbUser)
    {
        var player = server.Player();
        player.Env["DEVICE_ID"] = device;
        player.Env["FB_USER"] = fbUser;
        return player;
    }

    /// <summary>
    /// Reads a list of ids from the save as strings, for comparing with string arrays.
    /// </summary>
    static string[] Ids(PlayerRun player, string list) => ((JArray)player.UserData[list]).Select(id => (string)id).ToArray();

    [Fact]
    public void SignInCreatesTheServerUserAndRanksAFriendWhoPlays()
    {
        using var server = new GameServerRun();
        var lena = Player(server, "devL", "100003");
        lena.Run();
        // The first run creates the save, so the score can be written into it before Lena signs in
        // and hands it to the server.
        lena.SetUserData(u => u["levelScores"] = JObject.Parse("{\"1\":{\"pointsCollected\":5000,\"starsCollected\":3}}"));
        lena.Run(SignIn, "wait 3");

        var ana = Player(server, "devA", "100001");
        string log = ana.Run(SignIn, "wait 3", ToMap, "wait 3", "press WSceneMap.LoadLevel 1", "wait 1");
        Assert.Contains("PopupInfo (\"Success\", \"You are connected to Facebook.\")", log);
        Assert.Equal("100001", (string)ana.UserData["fbID"]);
        // The server's data file records Lena's Facebook id 100003 under the device she signed in
        // from.
        Assert.Equal("devL", (string)JObject.Parse(System.IO.File.ReadAllText(server.DataFile))["Facebook"]["100003"]["DeviceID"]);
        // Opening level 1 shows the ranking, where Lena's 5000 comes from the server and not from
        // Ana's own save.
        Assert.Contains("\"Lena\", \"5000\"", log);
    }

    [Fact]
    public void AnotherAccountSigningInOnTheDeviceLoadsThatAccount()
    {
        using var server = new GameServerRun();
        // The server is given account 100002 on device devM, with 7000 points on level 1, without
        // that player ever running.
        server.Post("SaveUserData", "100002", "devM", "dataToUpdate", "Levels", "{\"1\":{\"pointsCollected\":7000,\"starsCollected\":3}}", "LastSaveTime", "01/01/2025 00:00:00");
        var ana = Player(server, "devA", "100001");
        ana.Run();
        ana.SetUserData(u => u["levelScores"] = JObject.Parse("{\"1\":{\"pointsCollected\":6000,\"starsCollected\":3}}"));
        ana.Run(SignIn, "wait 3", "press WScenePlay.LogOutFromFB", "wait 1");
        // The device stays devA and only the Facebook user changes, so the next sign-in brings a
        // different account onto the same device.
        ana.Env["FB_USER"] = "100002";
        string log = ana.Run(SignIn, "wait 3", ToMap, "wait 3", "press WSceneMap.LoadLevel 1", "wait 1");
        Assert.Contains("\"Marko\", \"7000\", \"Ana\", \"6000\"", log);
        Assert.Equal("100002", (string)ana.UserData["fbID"]);
        Assert.Equal(7000, (int)ana.UserData["levelScores"]["1"]["pointsCollected"]);
    }

    [Fact]
    public void InviteListsTheFriendsWhoDontPlayAndSendsTheRequestToThem()
    {
        var ana = new PlayerRun();
        ana.Env["FB_USER"] = "100001";
        string log = ana.Run(SignIn, "wait 3", ToMap, "wait 3", "press WSceneMap.InviteFriends", "wait 2", "press WSceneMap.InviteFriends", "wait 2",
            "press WPopupInviteFriends.inviteButton", "wait 1");
        Assert.Contains("invitable friends - true - 1", log);
        Assert.Contains("friend = Petra isImageLoaded", log);
        Assert.Contains("FB.AppRequest 1 from 100001 to [200001]", log);
        Assert.DoesNotContain("FB.AppRequest 2", log); // shown again while open, the popup still sends one request a tap
        Assert.DoesNotContain("Exception", log);
    }

    [Fact]
    public void AFriendsLifeIsAcceptedOnceAndOneLifeGoesBack()
    {
        var ana = new PlayerRun();
        ana.Env["FB_USER"] = "100001";
        ana.Run(SignIn, "wait 3");
        // Lives are set to 3 and one life from friend 100002 is waiting, so accepting it gives 4.
        ana.SetUserData(u => { u["lives"] = 3; u["listFBLivesFromFriends"] = new JArray("100002"); });
        string log = ana.Run(ToMap, "wait 3", "press WSceneMap.BtnShowMoreLivesPopup", "wait 1", "press WPopupMoreLives.acceptButton",
            "press WPopupMoreLives.acceptButton", "wait 3");
        // The second press of accept comes at once after the first, and only one request goes
        // back.
        Assert.Single(log.Split('\n'), line => line.StartsWith("FB.AppRequest"));
        Assert.Equal(4, (int)ana.UserData["lives"]);
        Assert.Empty(Ids(ana, "listFBLivesFromFriends"));
    }

    [Fact]
    public void AKeptSignInThatGraphRefusesIsTriedThreeTimesThenGivesUp()
    {
        var player = new PlayerRun();
        Directory.CreateDirectory(player.DataDir);
        File.WriteAllText(Path.Combine(player.DataDir, "FacebookSession.txt"), "100009"); // the device kept a sign-in whose account is gone
        string log = player.Run("wait 1", "press WSingletoneFacebook.DeleteAllRequests", "wait 1");
        // Splitting on the text gives one part more than the number of times it occurs, so three
        // occurrences make four parts; the profile request is tried three times.
        Assert.Equal(3, log.Split("FB.API GET /me?fields").Length - 1);
        Assert.Contains("PopupInfo (\"Failed\", \"Connection problem.", log);
        // The request for the app's requests is also tried three times before it stops.
        Assert.Equal(3, log.Split("FB.API GET /me/apprequests").Length - 1);
        Assert.DoesNotContain("[Exception]", log);
    }

    [Fact]
    public void LifeSentAndAskedReachTheFriendWhoAnswersTheAsk()
    {
        using var server = new GameServerRun();
        var ana = Player(server, "devA", "100001");
        string log = ana.Run(SignIn, "wait 3", ToMap, "wait 3", "press WSceneMap.BtnSendLivesPopup", "wait 1", "press WPopupSendLives.SendLives",
            "wait 1", "press WSceneMap.BtnSendLivesPopup", "wait 1", "press WPopupSendLives.sendButton",
            "press WSceneMap.BtnShowMoreLivesPopup", "wait 1", "press WPopupMoreLives.askFriendsButton", "wait 1", "press WPopupSendLives.SendLives", "wait 1");
        Assert.Contains("sendButton is not active", log); // the friends who got a life are held back for 60 s

        var marko = Player(server, "devM", "100002");
        marko.Run(SignIn, "wait 3", ToMap, "wait 3", "press WSceneMap.BtnSendLivesPopup", "wait 1", "press WPopupSendLives.SendLives", "wait 1");
        // Marko's run receives both the life Ana sent and her ask, each once, from Ana's id.
        Assert.Equal(new[] { "100001" }, Ids(marko, "listFBLivesFromFriends"));
        Assert.Equal(new[] { "100001" }, Ids(marko, "listFBAsksFromFriends"));

        // Marko answered Ana's ask by sending lives, so Ana's next run picks up that life from
        // 100002.
        ana.Run(ToMap, "wait 3");
        Assert.Equal(new[] { "100002" }, Ids(ana, "listFBLivesFromFriends"));
    }
}
