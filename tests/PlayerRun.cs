using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Newtonsoft.Json.Linq;

/// <summary>Runs the start program as a player does: typed commands on standard input, the log back.</summary>
public class PlayerRun
{
    public readonly string DataDir = Path.Combine(Path.GetTempPath(), "player-" + Guid.NewGuid().ToString("N"));
    public readonly Dictionary<string, string> Env = new Dictionary<string, string> { ["WEBSERVICE_URL"] = "http://127.0.0.1:9/" };

    public string Run(params string[] commands)
    {
        var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "player.dll"))
        {
            RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
            WorkingDirectory = AppContext.BaseDirectory,
        };
        start.Environment["PLAYER_DATA"] = DataDir;
        foreach (var pair in Env)
            start.Environment[pair.Key] = pair.Value;
        using Process process = Process.Start(start);
        var error = process.StandardError.ReadToEndAsync();
        var output = process.StandardOutput.ReadToEndAsync();
        foreach (string command in commands)
            process.StandardInput.WriteLine(command);
        process.StandardInput.Close();
        if (!process.WaitForExit(120000))
            process.Kill(true);
        return output.Result + error.Result;
    }

    /// <summary>The saved PlayerPrefs, and in it the saved player ("userData").</summary>
    public JObject Prefs => JObject.Parse(File.ReadAllText(Path.Combine(DataDir, "PlayerPrefs.json")));
    public JObject UserData => JObject.Parse((string)Prefs["userData"]);

    public void SetUserData(Action<JObject> change)
    {
        JObject prefs = Prefs, user = UserData;
        change(user);
        prefs["userData"] = user.ToString(Newtonsoft.Json.Formatting.None);
        File.WriteAllText(Path.Combine(DataDir, "PlayerPrefs.json"), prefs.ToString());
    }
}
