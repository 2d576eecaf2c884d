/*
 * Plays short scripted sessions and checks the lines logged for Facebook app events, Android
 * local-notification plugin calls and deep links, plus the lives and prefs saved afterwards.
 */
using System;
using Xunit;

/// <summary>Analytics, ads, local notifications and deep links, as a player meets them.</summary>
public class ServicesTests
{
    [Fact]
    public void LevelStartAndExitReachFacebookAppEvents()
    {
        var player = new PlayerRun();
        // The level is quit through the settings popup, opened by the popup controller, and the
        // exit popup's end-animation event is pressed by hand.
        string log = player.Run("press WScenePlay.GoToMapScene", "wait 3", "press WSceneMap.LoadLevel 1", "wait 1",
            "press WPopupLevelPlay.BtnGoToGameScene", "wait 3", "press WSingletonePopupController.ShowPopup PopupSettings", "wait 1",
            "press WPopupSettings.quitLevelButton", "wait 1", "press WPopupExitLevel.quitPopupButton", "press WPopupExitLevel.OnEndAnimation", "wait 2");
        Assert.Contains("FB.LogAppEvent EvLevelStart 0 {lvl=1, lives=5}", log);
        Assert.Contains("FB.LogAppEvent EvLevelPlayed 0 {lvl=1, passed=False}", log);
        // The player starts with 5 lives, as the start event logs, and quitting costs one.
        Assert.Equal(4, (int)player.UserData["lives"]);
    }

    [Fact]
    public void RewardedAdGivesALifeAndHoldsTheNextOneBackFor30Minutes()
    {
        var player = new PlayerRun();
        player.Run();
        // last5LivesTime set to now means no life comes back during the run, so the only life
        // gained comes from the ad.
        player.SetUserData(u => { u["lives"] = 0; u["last5LivesTime"] = DateTime.Now.ToString(); });
        // The second watchAdButton press comes straight after the first, inside the hold-back
        // time.
        string log = player.Run("press WScenePlay.GoToMapScene", "wait 3", "press WSceneMap.BtnShowMoreLivesPopup", "wait 1",
            "press WPopupMoreLives.watchAdButton", "wait 1", "press WPopupMoreLives.watchAdButton");
        Assert.Contains("FB.LogAppEvent EvAdWatched 0 {opendFrom=refill, lvlPlayed=0, lvl=0}\nFB.LogAppEvent EvRefill 0 {type=ad,", log);
        Assert.Contains("watchAdButton is not active", log);
        Assert.Equal(1, (int)player.UserData["lives"]);
        // pref_adRefillAd stores the moment of the ad refill, which must be within the last
        // minute.
        Assert.True(DateTime.Now - DateTime.Parse((string)player.Prefs["pref_adRefillAd"]) < TimeSpan.FromMinutes(1));
    }

    [Fact]
    public void FocusOffSchedulesNotificationsAndFocusOnCancelsThem()
    {
        var player = new PlayerRun();
        player.Run();
        player.SetUserData(u => { u["lives"] = 3; u["last5LivesTime"] = DateTime.Now.ToString(); });
        // Focus off and on stand for the app going to the background and returning.
        string log = player.Run("press WScenePlay.GoToMapScene", "wait 3", "focus off", "focus on");
        const string plugin = "AndroidJava vojpushplugin.ixtatec.com.vojpushpluginlib.LocalNotification.CallStatic ";
        // Scheduling is asserted only on the log slice between the two focus commands, and
        // cancelling only after focus on.
        int off = log.IndexOf("> focus off"), on = log.IndexOf("> focus on");
        // two lives missing: full in an hour less the seconds the run took; one landing between 01 and 08 h comes 7 h later
        Assert.Matches(plugin + @"SetLocalNotification\(1, (35\d\d|3600|287\d\d|28800)000, Viola's quest, Your lives are full!", log.Substring(off, on - off));
        // Notification id 2 is scheduled in the same slice, with one of two fixed delays.
        Assert.Matches(plugin + @"SetLocalNotification\(2, (85800|111000)000,", log.Substring(off, on - off));
        Assert.Contains(plugin + "CancelAll()", log.Substring(on));
    }

    [Fact]
    public void AppLinkFromFacebookIsParsedOnSignIn()
    {
        var player = new PlayerRun();
        // FB_APP_LINK supplies the app link that Facebook sign-in returns.
        player.Env["FB_APP_LINK"] = "https://app.example/open?deeplinkid=7&deeplinktype=linkpartappk&linkparttype=shop";
        string log = player.Run("press WScenePlay.ConnectToFacebook", "wait 2");
        // The logged data part is the link's query, everything after the question mark.
        Assert.Contains("DeepLink dataPart: deeplinkid=7&deeplinktype=linkpartappk&linkparttype=shop", log);
    }
}
