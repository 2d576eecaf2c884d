/*
 * Runs short sessions through the title, loading, map and garden scenes and checks the log's
 * scene, popup, music, boundary and back-key lines. Tests with a GameServerRun also check server
 * loads and gold syncs across scene changes. MapTests.Score marks levels as passed so the map and
 * garden can be reached.
 */
using System.Linq;
using Xunit;

/// <summary>The shell: title screen, scene changes, back key, orientation, language, audio.</summary>
public class ShellTests
{
    [Fact]
    public void TitleSettingsButtonOpensTheSettingsAndPlayGoesToTheMap()
    {
        // landscapeSettings is the settings button on the title screen, which is the scene named
        // ScenePlay.
        string log = new PlayerRun().Run("wait 1", "press WScenePlay.landscapeSettings", "press WPopupSettings.Hide", "press WScenePlay.GoToMapScene", "wait 1");
        // The popup line must follow the press directly.
        Assert.Contains("> press WScenePlay.landscapeSettings\npopups: PopupSettings", log);
        Assert.Contains("scene SceneMap\n", log.Substring(log.IndexOf("> press WScenePlay.GoToMapScene")));
    }

    [Fact]
    public void WithTheServerUpEachSceneChangeSyncsGoldAndThePlayerIsLoadedFromTheServerOnlyOnce()
    {
        using var server = new GameServerRun();
        string log = server.Player().Run("wait 1", "press WScenePlay.GoToMapScene", "wait 1", "press WSceneMap.GoToPlayScene", "wait 1");
        // The server's user data is logged before the title scene first appears.
        Assert.Contains("www data from user", log.Substring(0, log.IndexOf("scene ScenePlay")));
        string changes = log.Substring(log.IndexOf("> press WScenePlay.GoToMapScene"));
        // Splitting on the marker gives one more piece than there are matches, so this counts
        // exactly two syncs, one for each of the two scene changes.
        Assert.Equal(2, changes.Split("\"Sync\":true").Length - 1);
        Assert.Contains("scene SceneMap\n", changes);
        Assert.Contains("scene ScenePlay\n", changes);
        // No reload from the device after the first load shows the player is loaded only once.
        Assert.DoesNotContain("LoadUserFromDevice", changes);
    }

    [Fact]
    public void ASceneChangeKeepsWhatAReturningPlayerChangedAndLoadsTheAccountOnceSignedIn()
    {
        using var server = new GameServerRun();
        var player = server.Player();
        // FB_USER is the account id used when ConnectToFacebook is pressed.
        player.Env["FB_USER"] = "100001";
        player.Run();
        MapTests.Score(player, 1);
        // Music is muted on the title screen, the map is opened, and Escape goes back to the title
        // before the sign-in.
        string log = player.Run("wait 1", "press WScenePlay.landscapeSettings", "press WPopupSettings.musicPopupButton", "press WPopupSettings.Hide",
            "press WScenePlay.GoToMapScene", "wait 3", "key Escape", "wait 1", "press WScenePlay.ConnectToFacebook", "wait 3", "press WScenePlay.GoToMapScene", "wait 1");
        int muted = log.IndexOf("> press WPopupSettings.musicPopupButton"), signIn = log.IndexOf("> press WScenePlay.ConnectToFacebook");
        // Between muting and sign-in the title scene comes back without the title music and
        // without a device reload, so the mute is kept.
        Assert.Contains("scene ScenePlay", log.Substring(muted, signIn - muted));
        Assert.DoesNotContain("music: loop", log.Substring(muted, signIn - muted));
        Assert.DoesNotContain("LoadUserFromDevice", log.Substring(muted, signIn - muted));
        // Only the last map change, after sign-in, must load the account from the server.
        Assert.Contains("www data from user", log.Substring(log.LastIndexOf("> press WScenePlay.GoToMapScene")));
    }

    [Fact]
    public void BackKeyClosesThePopupThenGoesBackFromGardenToMapToTitleThenAsksToExit()
    {
        var player = new PlayerRun();
        player.Run();
        MapTests.Score(player, 12);
        // One garden upgrade, as in QuestTests' Player, keeps the garden's unlock from coming
        // first.
        player.SetUserData(user => user["garden"]["totalUpgrades"] = 1);
        // The four Escapes close the settings popup, then go from garden to map, from map to
        // title, and from the title to the exit question.
        string log = player.Run("press WScenePlay.GoToMapScene", "wait 1", "press WSceneMap.settingsButton", "key Escape",
            "press WSceneMap.gardenButton", "wait 1", "key Escape", "wait 1", "key Escape", "wait 1", "key Escape");
        Assert.Contains("> press WSceneMap.settingsButton\npopups: PopupSettings", log);
        // The first Escape leaves the popups line empty.
        Assert.Contains("> key Escape\nBackButtonControl: zatvaranje popup-a\npopups: \n", log);
        Assert.Contains("scene SceneMap\n", log.Substring(log.IndexOf("BackButtonControl: sceneGarden")));
        Assert.Contains("scene ScenePlay\n", log.Substring(log.IndexOf("BackButtonControl: sceneMap")));
        Assert.Contains("> key Escape\nBackButtonControl: scenePlay\npopups: PopupExitGame\n", log);
    }

    [Fact]
    public void TurningThePhoneRelaysTheMapForPortraitAndBack()
    {
        // The screen commands set width and height: portrait first, then landscape again.
        string log = new PlayerRun().Run("press WScenePlay.GoToMapScene", "wait 1", "screen 768 1366", "screen 1366 768");
        // the map shrinks to 0.8 in portrait, so its 100-wide background no longer fills the 100-wide view
        Assert.Contains("> screen 768 1366\nCalculateBoundary!", log);
        Assert.StartsWith("boundary = 20\n", log.Substring(log.IndexOf("boundary", log.IndexOf("> screen 768 1366"))));
        // Back in landscape the boundary is zero, logged as -0.
        Assert.StartsWith("boundary = -0\n", log.Substring(log.IndexOf("boundary", log.IndexOf("> screen 1366 768"))));
    }

    [Fact]
    public void TextsComeInEnglishAndAMissingKeyShowsAsItself()
    {
        var player = new PlayerRun();
        player.Run();
        // Ten passed levels are enough for the garden button to show its unlocked text.
        MapTests.Score(player, 10);
        string log = player.Run("press WScenePlay.GoToMapScene", "wait 1", "press WSceneMap.gardenButton",
            "press WSingletonePopupController.ShowPopup PopupGardenButtonInfo no_such_key");
        Assert.Contains("popups: PopupGardenButtonInfo (\"The garden is unlocked!\")\n", log);
        Assert.Contains("popups: PopupGardenButtonInfo (\"no_such_key\")\n", log);
    }

    [Fact]
    public void TitleMusicPlaysUnlessTheMusicIsOff()
    {
        // sound effects are looked up by name among the clips of FX/Sounds, which holds none here: they are never heard
        var player = new PlayerRun();
        // The first Run of a new player logs the title scene and its music loop.
        Assert.Contains("scene ScenePlay\nmusic: loop0\n", player.Run());
        player.SetUserData(user => user["isMusicOff"] = true);
        // With music off, going to the map logs no music loop.
        Assert.DoesNotContain("music: loop", player.Run("press WScenePlay.GoToMapScene", "wait 1"));
    }

    [Fact]
    public void PausedMusicIsSilentUntilUnpaused()
    {
        string log = new PlayerRun().Run("wait 1", "press WSingletoneAudioController.PauseMusic", "wait 1", "press WSingletoneAudioController.UnPauseMusic");
        // Pausing logs an empty music line straight after the press.
        Assert.Contains("> press WSingletoneAudioController.PauseMusic\nmusic: \n", log);
        Assert.Contains("> press WSingletoneAudioController.UnPauseMusic\nmusic: loop0\n", log);
    }

    [Fact]
    public void ASceneChangeGoesThroughTheLoadingSceneAndTheTitlesControllerCopyBreaksNothing()
    {
        string log = new PlayerRun().Run("wait 1", "press WScenePlay.GoToMapScene", "wait 1", "press WSceneMap.GoToPlayScene", "wait 1");
        // The pattern requires the loading scene to be logged after the press and before the map
        // scene.
        Assert.Matches("> press WScenePlay.GoToMapScene\n(.+\n)*scene SceneLoading\n(.+\n)*scene SceneMap\n", log);
        Assert.Contains("scene ScenePlay\n", log.Substring(log.IndexOf("> press WSceneMap.GoToPlayScene")));
        // No exception line may appear during either scene change.
        Assert.DoesNotContain("[Exception]", log);
    }
}
