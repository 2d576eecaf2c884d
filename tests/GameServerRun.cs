using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using Newtonsoft.Json.Linq;

/// <summary>Starts the game server stand-in on a free loopback port, with its own data file.</summary>
public sealed class GameServerRun : IDisposable
{
    public readonly int Port;
    public readonly string DataFile = Path.Combine(Path.GetTempPath(), "gameserver-" + Guid.NewGuid().ToString("N") + ".json");
    readonly Process process;

    public GameServerRun()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        Port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        var start = new ProcessStartInfo("dotnet", $"{Path.Combine(AppContext.BaseDirectory, "GameServer.dll")} {Port} {DataFile}")
        {
            RedirectStandardOutput = true, RedirectStandardError = true,
        };
        process = Process.Start(start);
        string line;
        while ((line = process.StandardOutput.ReadLine()) != null && !line.Contains("listening"))
        {
        }
        process.StandardOutput.ReadToEndAsync();
    }

    public string Url => $"http://127.0.0.1:{Port}/";

    /// <summary>A player pointed at this server.</summary>
    public PlayerRun Player()
    {
        var player = new PlayerRun();
        player.Env["WEBSERVICE_URL"] = Url;
        return player;
    }

    /// <summary>A player on its own device who bought this much gold before (the server owns the gold).</summary>
    public PlayerRun Player(string deviceID, int gold)
    {
        var player = Player();
        player.Env["DEVICE_ID"] = deviceID;
        Post("SyncPlayerGold", "0", deviceID, "playerData", "Gold", gold.ToString());
        return player;
    }

    /// <summary>Posts to the server as the game does: a Key/Value list of fields under `list`.</summary>
    public void Post(string method, string fbid, string deviceID, string list, params string[] keyValues)
    {
        var fields = new JArray();
        for (int i = 0; i < keyValues.Length; i += 2)
            fields.Add(new JObject { ["Key"] = keyValues[i], ["Value"] = keyValues[i + 1] });
        using var client = new HttpClient();
        client.PostAsync(Url + method, new StringContent(new JObject { ["fbid"] = fbid, ["deviceID"] = deviceID, [list] = fields }.ToString())).Result.EnsureSuccessStatusCode();
    }

    public void Dispose()
    {
        if (!process.HasExited)
            process.Kill(true);
        process.Dispose();
    }
}
