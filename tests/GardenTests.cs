using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>
/// The garden, its popups and the dialogues, played as a player does. An upgrade's time is real time
/// (DateTime.Now), which a run's simulated waits do not pass: where it must be over, the save says the
/// player comes back after it.
/// </summary>
public class GardenTests
{
    static readonly string[] ToGarden = { "press WScenePlay.GoToMapScene", "wait 3", "press WSceneMap.gardenButton", "wait 2" };

    /// <summary>Opens the element's upgrade, picks one of its looks and starts it (the popup's out animation calls Hide).</summary>
    static string[] Upgrade(string element, int look = 0) => new[]
    {
        $"press WGardenElement:{element}.upgrade", "wait 1", $"press Button:Choice#{look}.onClick", "press WPopupGardenUpgrade.startUpgrade",
        "press WPopupGardenUpgrade.Hide", "wait 1",
    };

    static string[] Finish(string element) => new[] { $"press WGardenElement:{element}.finishRoot", "wait 3" };

    /// <summary>The player comes back after the running upgrade's time.</summary>
    static void ComeBack(PlayerRun player) => player.SetUserData(u =>
    {
        foreach (JToken upgrade in u["garden"]["gardenElements"].Values().SelectMany(e => e["upgrades"]).Where(up => (int)up["state"] == 2))
            upgrade["endTime"] = "2020-01-01T00:00:00";
    });

    /// <summary>A player with this many levels cleared (3 stars each) and potions.</summary>
    public static PlayerRun Player(int levels, int potions = 0, PlayerRun player = null)
    {
        player ??= new PlayerRun();
        player.Run();
        player.SetUserData(u =>
        {
            u["levelScores"] = new JObject(Enumerable.Range(1, levels).Select(i => new JProperty(i.ToString(), new JObject { ["pointsCollected"] = 5000, ["starsCollected"] = 3 })));
            u["potions"] = potions;
        });
        return player;
    }

    /// <summary>Every element built once (the first row of WGarden's order), so the portal is open again, at this level.</summary>
    static void PortalOpen(JObject user, int portalLevel, int totalUpgrades)
    {
        foreach (JToken element in user["garden"]["gardenElements"].Values())
        {
            element["level"] = 1;
            element["state"] = 4; // UNAVAILABLE
        }
        user["garden"]["gardenElements"]["portal"]["level"] = portalLevel;
        user["garden"]["gardenElements"]["portal"]["state"] = 1; // UNLOCKED
        user["garden"]["totalUpgrades"] = totalUpgrades;
    }

    static JToken Element(PlayerRun player, string name) => player.UserData["garden"]["gardenElements"][name];

    [Fact]
    public void AnUpgradeSpendsPotionsRunsItsTimeAndFinishingItOpensTheNextElementsInOrder()
    {
        var player = Player(12, 5000);
        player.SetUserData(u =>
        {
            PortalOpen(u, 1, 10);
            u["quests"] = new JArray(new JObject { ["title"] = "garden", ["requiredCount"] = 1, ["questType"] = 2, ["isActive"] = true });
        });
        // Start shows only once a look is picked
        string log = player.Run(ToGarden.Concat(new[] { "press WGardenElement.upgrade", "wait 1", "press WPopupGardenUpgrade.startUpgrade",
            "press Button:Choice.onClick", "press WPopupGardenUpgrade.startUpgrade", "press WPopupGardenUpgrade.Hide", "wait 1" }).ToArray());
        Assert.Contains("PopupGardenUpgrade (\"1500\", \"Portal: upgrade to level 2\")", log);
        Assert.Contains("player: startUpgrade is not active\n> press Button:Choice.onClick\n", log);
        Assert.Equal(3500, (int)player.UserData["potions"]);
        Assert.Equal(2, (int)Element(player, "portal")["upgrades"][1]["state"]); // INPROGRESS
        // the player comes back after the upgrade's hour, opens the garden twice and collects it
        ComeBack(player);
        player.Run(ToGarden);
        player.Run(ToGarden.Concat(Finish("portal")).ToArray());
        JObject user = player.UserData;
        Assert.Equal(2, (int)Element(player, "portal")["level"]);
        Assert.Equal(11, (int)user["garden"]["totalUpgrades"]);
        Assert.Equal(new[] { "rock", "mushroom", "lamp" }, ((JObject)user["garden"]["gardenElements"]).Properties().Where(p => (int)p.Value["state"] == 1).Select(p => p.Name));
        Assert.True((bool)user["quests"][0]["isCompleted"]);
        Assert.Equal(1, (int)user["quests"][0]["completedCount"]); // counted once
    }

    [Fact]
    public void AnOlderSavesUpgradesKeepTheirProgressAndTheRunningOneFinishes()
    {
        var player = Player(12);
        player.SetUserData(u =>
        {
            PortalOpen(u, 1, 10);
            u["garden"]["version"] = 0;
            JToken portal = u["garden"]["gardenElements"]["portal"];
            portal["state"] = 2;
            portal["nextOption"] = "portal_lvl2_1";
            portal["upgrades"][0]["state"] = 3; // COMPLETED
            portal["upgrades"][1]["state"] = 2;
            portal["upgrades"][1]["endTime"] = "2020-01-01T00:00:00";
        });
        string log = player.Run(ToGarden.Concat(Finish("portal")).ToArray());
        Assert.DoesNotContain("[Exception]", log);
        Assert.Equal(2, (int)Element(player, "portal")["level"]);
        Assert.Equal(3, (int)Element(player, "portal")["upgrades"][0]["state"]);
        Assert.Equal(1, (int)player.UserData["garden"]["version"]);
    }

    [Fact]
    public void RockMushroomAndLampAreUpgradedWithTheLookPickedThenUpgradedAgain()
    {
        using var server = new GameServerRun();
        var player = server.Player("looks-device", 30); // three quick finishes
        string[] group = { "rock", "mushroom", "lamp" };
        // the portal's second level has opened them; one upgrade runs at a time, and the player comes back after each
        Player(12, 10000, player).SetUserData(u =>
        {
            PortalOpen(u, 2, 11);
            u["garden"]["gardenElements"]["portal"]["state"] = 4;
            foreach (string name in group)
                u["garden"]["gardenElements"][name]["state"] = 1;
        });
        string log = "";
        for (int i = 0; i <= group.Length; i++)
        {
            log += player.Run(ToGarden.Concat(i > 0 ? Finish(group[i - 1]) : new string[0]).Concat(i < group.Length ? Upgrade(group[i], i % 2) : new string[0]).ToArray());
            ComeBack(player);
        }
        Assert.Equal(new[] { "rock_lvl2_1", "mushroom_lvl2_2", "lamp_lvl2_1" }, group.Select(name => (string)Element(player, name)["currentOption"]));
        // their turn comes again in the third row, once the rest is built: each is upgraded again, finished at once for gold
        player.SetUserData(u =>
        {
            foreach (var element in ((JObject)u["garden"]["gardenElements"]).Properties())
                if (group.Contains(element.Name))
                    element.Value["state"] = 1;
                else
                    element.Value["level"] = 3;
            u["garden"]["totalUpgrades"] = 27;
        });
        log += player.Run(ToGarden.Concat(group.SelectMany(name => Upgrade(name, 1).Append($"press WGardenElement:{name}.timerRoot").Append("wait 2").Concat(Finish(name)))).ToArray());
        Assert.DoesNotContain("[Exception]", log);
        Assert.Equal(new[] { "rock_lvl3_2", "mushroom_lvl3_2", "lamp_lvl3_2" }, group.Select(name => (string)Element(player, name)["currentOption"]));
        Assert.All(group, name => Assert.Equal(3, (int)Element(player, name)["level"]));
    }

    [Fact]
    public void QuickFinishSpendsGoldThroughTheServerAndTheChestThenGivesItsReward()
    {
        using var server = new GameServerRun();
        var player = server.Player("garden-device", 20);
        Player(12, 5000, player).SetUserData(u => PortalOpen(u, 2, 12));
        string log = player.Run(ToGarden.Concat(Upgrade("portal")).Concat(new[]
        {
            "press WGardenElement.timerRoot", "wait 2", "press WGardenElement.finishRoot", "wait 3",
            "press WPopupGardenReward.openChest", "press WPopupGardenReward.OpenChest", "wait 1",
        }).ToArray());
        Assert.Contains("PopupGardenReward (\"Thunderbolt\")", log); // the 13th upgrade's reward
        JObject user = player.UserData;
        Assert.Equal(3, (int)Element(player, "portal")["level"]);
        Assert.Equal(10, (int)user["gold"]);
        Assert.Contains("\"Gold\": 10", File.ReadAllText(server.DataFile));
        Assert.Equal(1, (int)user["boosters"][0]);
    }

    [Fact]
    public void QuickFinishChargesTheRunningUpgradesPriceWhenTheSameElementComesAgain()
    {
        using var server = new GameServerRun();
        var player = server.Player("garden-price-device", 21);
        // the balloon's second level is ready; once collected the portal opens, and after it the balloon's third level (11 gold)
        Player(12, 5000, player).SetUserData(u =>
        {
            PortalOpen(u, 2, 19);
            foreach (JToken element in u["garden"]["gardenElements"].Values())
                element["level"] = 2;
            u["garden"]["gardenElements"]["portal"]["state"] = 4;
            JToken baloon = u["garden"]["gardenElements"]["baloon"];
            baloon["level"] = 1;
            baloon["state"] = 2;
            baloon["upgrades"][1]["state"] = 2;
            baloon["upgrades"][1]["endTime"] = "2020-01-01T00:00:00";
        });
        player.Run(ToGarden.Concat(Finish("baloon")).Concat(Upgrade("portal")).Concat(new[] { "press WGardenElement:portal.timerRoot", "wait 2" })
            .Concat(Finish("portal")).Concat(Upgrade("baloon")).Concat(new[] { "press WGardenElement:baloon.timerRoot", "wait 2" }).Concat(Finish("baloon")).ToArray());
        Assert.Equal(3, (int)Element(player, "portal")["level"]);
        Assert.Equal(3, (int)Element(player, "baloon")["level"]);
        Assert.Equal(0, (int)player.UserData["gold"]);
    }

    [Fact]
    public void BeforeLevel12TheGardenButtonShowsItsInfoWhichCloses()
    {
        string log = Player(11).Run("press WScenePlay.GoToMapScene", "wait 3", "press WSceneMap.gardenButton", "wait 1",
            "press WPopupGardenButtonInfo.closeButton", "press WPopupGardenButtonInfo.ClosePopup", "wait 1");
        Assert.Contains("popups: PopupGardenButtonInfo (\"The garden is unlocked!\")", log);
        Assert.Equal("popups: ", log.Split('\n').Last(line => line.StartsWith("popups:")));
        Assert.DoesNotContain("scene SceneGarden", log);
    }

    [Fact]
    public void TheStartDialogueAdvancesOnOkOrAfterItsTimeThenOffersTheFirstLevel()
    {
        string log = new PlayerRun().Run("press WScenePlay.GoToMapScene", "wait 3", "press WDialogueManager.OkButtonClicked", "wait 4.6",
            "press WDialogueManager.OkButtonClicked", "press WDialogueManager.OkButtonClicked", "press WDialogueManager.OkButtonClicked", "wait 1");
        // three lines: the second on OK, the third after 4.5 s, and OK ends the dialogue; more taps during its exit do nothing
        Assert.Contains("PopupLevelPlay (\"Level 1\"", log.Substring(log.LastIndexOf("OkButtonClicked")));
        Assert.DoesNotContain("PopupLevelPlay", log.Substring(0, log.IndexOf("OkButtonClicked", log.IndexOf("wait 4.6"))));
        Assert.Single(log.Split('\n'), line => line == "OnSHow PopupPlayLevel");
    }

    [Fact]
    public void TheFirstGardenDialogueGivesPotionsForThePortalUpgradeAndTheSecondFollowsIt()
    {
        // the tutorial's upgrade takes 5 s of real time, which the player waits out before collecting it
        var player = Player(12);
        string log = player.Run("press WScenePlay.GoToMapScene", "wait 3", "press WDialogueManager.ConfirmButtonClicked", "wait 2",
            "press WDialogueManager.OkButtonClicked", "press WDialogueManager.OkButtonClicked", "press WDialogueManager.OkButtonClicked", "wait 1",
            "press WPopupGetPotion.SlidePotionIntoTarget", "wait 1", "press WGardenTutorial.ConfirmButton", "wait 1",
            "press Button:Choice.onClick", "press WPopupGardenUpgrade.startUpgrade", "wait 1", "sleep 6", "wait 1", "press WGardenTutorial.ConfirmButton", "wait 5");
        Assert.Contains("scene SceneGarden", log);
        Assert.Contains("popups: PopupGetPotion (\"1000\")", log);
        Assert.Contains("popups: PopupGardenUpgrade (\"900\", \"Portal: upgrade to level 1\")", log);
        Assert.Equal(100, (int)player.UserData["potions"]);
        Assert.Equal(1, (int)Element(player, "portal")["level"]);
        // the first dialogue's last line is not shown again as the second opens
        Assert.Single(log.Split('\n'), line => line == "dialogue: Take these potions and upgrade it.");
        Assert.Contains("dialogue: The garden looks better already.", log);
    }
}
