/*
 * Runs popups that are opened through their usual triggers or straight through the popup
 * controller's ShowPopup command, and checks the "popups:" lines the program writes as the list of
 * open popups changes. An empty "popups: " line means every popup has closed. Seen keeps only the
 * typed commands and those popup lines, so a test can require a command and the popup change it
 * causes to sit next to each other. The garden test changes the saved player between two runs,
 * using the same states and upgrade fields the program saves.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

public class PopupTests
{
    [Fact]
    public void FirstFifteenStarsWaitForThePortalThenShowThePotionsForThePathInTheGarden()
    {
        var player = GardenTests.Player(5);
        // Fifteen stars alone show no potion popup on the map while the portal is not yet built.
        player.SetUserData(user => user["starsCollected"] = 15);
        Assert.DoesNotContain("PopupGetPotion", player.Run("wait 1", "press WScenePlay.GoToMapScene", "wait 3"));
        // the portal's first level is built, which opens the path; the path's first upgrade takes no time here
        player.SetUserData(user =>
        {
            JToken garden = user["garden"], elements = garden["gardenElements"];
            elements["portal"]["level"] = 1;
            elements["portal"]["state"] = 4; // UNAVAILABLE
            elements["portal"]["upgrades"][0]["state"] = 3; // COMPLETED
            foreach (string name in new[] { "path", "baloon", "flower" })
                elements[name]["state"] = 1; // UNLOCKED
            elements["path"]["upgrades"][0]["upgradeTime"] = "00:00:00";
            // One upgrade already counted keeps the garden's first-unlock step from coming in
            // ahead of the potion popup.
            garden["totalUpgrades"] = 1;
        });
        string log = player.Run("wait 1", "press WScenePlay.GoToMapScene", "wait 3", "press WPopupGetPotion.SlidePotionIntoTarget", "wait 2",
            "press WGardenTutorial.ConfirmButton", "wait 1", "press Button:Choice.onClick", "press WPopupGardenUpgrade.startUpgrade", "wait 1",
            "press WGardenTutorial.ConfirmButton", "wait 3");
        Assert.Contains("popups: PopupGetPotion (\"1000\")", log);
        // Sliding the potion takes the player into the garden scene.
        Assert.Contains("scene SceneGarden", log.Substring(log.IndexOf("> press WPopupGetPotion")));
        Assert.Contains("PopupGardenUpgrade (\"500\", \"Path: upgrade to level 1\")", log);
        Assert.DoesNotContain("Exception", log);
        // With the upgrade time set to zero, the started path upgrade is saved as done by the end
        // of the run.
        Assert.Equal(1, (int)player.UserData["garden"]["gardenElements"]["path"]["level"]);
    }

    [Fact]
    public void RatingOpensTheStorePage()
    {
        string log = new PlayerRun().Run("wait 1", "press WSingletonePopupController.ShowPopup PopupRate", "wait 1", "press WPopupRate.rateButton", "wait 1");
        // The store page is opened right after the rate press, and the popup list then goes empty.
        Assert.Contains("> press WPopupRate.rateButton\nApplication.OpenURL market://details?id=com.example.game\npopups: \n", log);
    }

    [Fact]
    public void AllLevelsDonePopupCloses()
    {
        string log = new PlayerRun().Run("wait 1", "press WSingletonePopupController.ShowPopup PopupViolaMaster", "wait 1",
            "press WPopupViolaMaster.closePopupButton", "wait 1");
        Assert.Contains("popups: PopupViolaMaster\n", log);
        // Closing leaves no popup open.
        Assert.Contains("> press WPopupViolaMaster.closePopupButton\npopups: \n", log);
    }

    [Fact]
    public void InfoLoadingAndBlockerShowAndClose()
    {
        var player = new PlayerRun();
        // PlayerRun copies Env into the program's environment, so this value is in place before
        // the program starts.
        player.Env["FB_USER"] = "100001";
        string log = player.Run("wait 1", "press WScenePlay.ConnectToFacebook", "wait 2", "press WPopupInfo.okPopupButton", "press WPopupInfo.Hide",
            "press WSingletonePopupController.ShowPopup PopupLoading", "press WPopupLoading.Hide",
            "press WSingletonePopupController.ShowPopup PopupBlocker", "press WPopupBlocker.Hide", "wait 1");
        string seen = Seen(log);
        // OK starts the popup's close and Hide ends it; the list goes empty only after Hide.
        Assert.Contains("popups: PopupInfo (\"Success\", \"You are connected to Facebook.\")\n> wait 2\n> press WPopupInfo.okPopupButton\n> press WPopupInfo.Hide\npopups: \n", seen);
        Assert.Contains("popups: PopupLoading\n> press WPopupLoading.Hide\npopups: \n", seen);
        Assert.Contains("popups: PopupBlocker\n> press WPopupBlocker.Hide\npopups: \n", seen);
    }

    /// <summary>The typed commands and what the screen shows of the popups.</summary>
    static string Seen(string log) => string.Join("\n", log.Split('\n').Where(l => l.StartsWith("> ") || l.StartsWith("popups:"))) + "\n";

    [Fact]
    public void ExitGameNoStaysYesQuits()
    {
        string log = new PlayerRun().Run("wait 1", "key Escape", "press WPopupExitGame.noPopupButton", "press WPopupExitGame.OnEndAnimation",
            "key Escape", "press WPopupExitGame.okPopupButton", "press WPopupExitGame.OnEndAnimation", "press WScenePlay.GoToMapScene");
        // Each Escape opens the exit popup once; No keeps the game running for the second one.
        Assert.Equal(2, log.Split("popups: PopupExitGame").Length - 1);
        // After Yes the program stops, so the last command is never echoed.
        Assert.DoesNotContain("> press WScenePlay.GoToMapScene", log);
    }

    [Fact]
    public void SettingsInALevelMuteAndQuitTheLevelKeepingTheSwitches()
    {
        var player = new PlayerRun();
        string log = player.Run("wait 1", "press WScenePlay.GoToMapScene", "wait 3", "press WSceneMap.LoadLevel 1", "wait 1",
            "press WPopupLevelPlay.BtnGoToGameScene", "wait 3", "press WHUD.SettingsButton1", "press WPopupSettings.soundPopupButton",
            "press WPopupSettings.musicPopupButton", "press WPopupSettings.quitLevelButton", "press WPopupExitLevel.quitPopupButton",
            "press WPopupExitLevel.OnEndAnimation", "wait 3");
        // The level's tutorial is still open when the settings are used.
        Assert.Contains("popups: PopupLevelTutorial", log);
        Assert.Contains("PopupExitLevel\n", log);
        // Muting music leaves the current track empty.
        Assert.Contains("music: \n", log);
        Assert.Contains("scene SceneMap", log.Substring(log.IndexOf("> press WPopupExitLevel")));
        // Both switches stay saved after leaving the level through the settings.
        Assert.True((bool)player.UserData["isSoundOff"]);
        Assert.True((bool)player.UserData["isMusicOff"]);
    }
}
