using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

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

    public void Dispose()
    {
        if (!process.HasExited)
            process.Kill(true);
        process.Dispose();
    }
}
