using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

/// <summary>Runs the start program as a player does: typed commands on standard input, the log back.</summary>
public class PlayerRun
{
    public readonly string DataDir = Path.Combine(Path.GetTempPath(), "player-" + Guid.NewGuid().ToString("N"));
    public readonly Dictionary<string, string> Env = new Dictionary<string, string> { ["WEBSERVICE_URL"] = "http://127.0.0.1:9/" };

    /// <summary>Run as each `sleep` starts: what happens elsewhere meanwhile.</summary>
    public Action Meanwhile;

    /// <summary>The player's commands, and `sleep SECONDS`: real time passes (as a garden upgrade's does) once the player has run those before.</summary>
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
        var log = new StringBuilder();
        int written = 0, echoed = 0;
        foreach (string command in commands)
            if (command.StartsWith("sleep "))
            {
                // the player echoes each command as it takes it
                for (string line; echoed < written && (line = process.StandardOutput.ReadLine()) != null; log.Append(line).Append('\n'))
                    if (line.StartsWith("> "))
                        echoed++;
                Meanwhile?.Invoke();
                Thread.Sleep(TimeSpan.FromSeconds(double.Parse(command.Substring(6), CultureInfo.InvariantCulture)));
            }
            else
            {
                process.StandardInput.WriteLine(command);
                written++;
            }
        process.StandardInput.Close();
        var output = process.StandardOutput.ReadToEndAsync();
        if (!process.WaitForExit(120000))
            process.Kill(true);
        return log + output.Result + error.Result;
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
