/*
 * Boots a fresh player with no commands and checks in its log that loading goes from the mobile
 * loader through language, Unity IAP and "EndLoadingAnroid" to ScenePlay, and that a new save
 * starts with 5 lives.
 */
using Xunit;

public class BootTests
{
    [Fact]
    public void StartsThroughTheLoaderToTheTitleScene()
    {
        var player = new PlayerRun();
        string log = player.Run();
        Assert.Contains("StartLoadMobile", log);
        Assert.Contains("Language loaded: EN", log);
        Assert.Contains("NEW GAME", log);
        Assert.Contains("EndLoadingAnroid", log);
        Assert.Contains("UnityIAP Initialized", log);
        Assert.Contains("EndLoadMobile", log);
        Assert.Contains("scene ScenePlay", log);
        Assert.Equal(5, (int)player.UserData["lives"]);
    }
}
