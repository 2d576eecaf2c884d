/*
 * Calls the game's static helpers directly, with no player run: ball names and compatibility and
 * power-up conversions on ball types, then a MiniJSON round trip.
 */
using System.Collections.Generic;
using Xunit;

/// <summary>The rules that the jobs rest on, through the game's own code: ball type numbers and MiniJSON.</summary>
public class RulesTests
{
    [Fact]
    public void BallTypeNumbersGiveTheMeaningsTheGameReadsFromThem()
    {
        // The lookup takes the enum value cast to int, so it relies on the enum's numbers.
        Assert.Equal("ball_red", WTextureResources.GetBallNameFromIndex((int)WBallType.red));
        Assert.Equal("ball_orange", WTextureResources.GetBallNameFromIndex((int)WBallType.orange));
        Assert.Equal("pearl_ball", WTextureResources.GetBallNameFromIndex((int)WBallType.pearl_ball));
        // a power-up and a firefly match their colour, not another; specials above 200 match only themselves
        Assert.True(WBall.AreCompatibleTypes(WBallType.blue, WBallType.blue_slow));
        Assert.True(WBall.AreCompatibleTypes(WBallType.blue_firefly, WBallType.blue_plus5));
        Assert.False(WBall.AreCompatibleTypes(WBallType.blue, WBallType.green_stop));
        Assert.False(WBall.AreCompatibleTypes(WBallType.mine_ball, WBallType.red));
        // The power-up is chosen by a name string, here "reverse".
        Assert.Equal(WBallType.yellow_reverse, WBall.GetPowerUpedType(WBallType.yellow, "reverse"));
        Assert.Equal(WBallType.yellow, WBall.UnPowerUpType(WBallType.yellow_stop));
        Assert.Equal(WBallType.purple, WBall.UnspecialType(WBallType.purple_firefly));
        Assert.False(WBall.IsSpecial(WBallType.orange));
        Assert.True(WBall.IsSpecial(WBallType.skull_ball));
    }

    [Fact]
    public void MiniJsonReadsWhatItWrites()
    {
        // The input holds one value of each JSON kind: a string with URL punctuation, an integer,
        // a fraction, a boolean, null, and a list holding an object.
        string json = "{\"url\":\"app://x?a=1\",\"n\":3,\"f\":2.5,\"ok\":true,\"none\":null,\"list\":[\"a\",{\"b\":\"c\"}]}";
        var data = (Dictionary<string, object>)Cylevex.MiniJSON.Json.Deserialize(json);
        Assert.Equal("app://x?a=1", data["url"]);
        // Whole numbers come back boxed as long, so the expected value must be 3L; an int 3 would
        // not be equal.
        Assert.Equal(3L, data["n"]);
        Assert.Equal(2.5, data["f"]);
        Assert.Equal(true, data["ok"]);
        Assert.Null(data["none"]);
        Assert.Equal("c", ((Dictionary<string, object>)((List<object>)data["list"])[1])["b"]);
        // Serializing gives back the exact input text, so key order and number formatting survive
        // the round trip.
        Assert.Equal(json, Cylevex.MiniJSON.Json.Serialize(data));
        // Truncated input yields null rather than an exception.
        Assert.Null(Cylevex.MiniJSON.Json.Deserialize("{\"broken\":"));
    }
}
