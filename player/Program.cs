using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The start program: does the Unity player's part. It sets the data folder, registers the scenes, loads
/// SceneLoadGame, runs frames and reads typed commands from standard input, one a line (see README).
/// </summary>
public static class Program
{
    const float BootSeconds = 10f;

    public static int Main(string[] args)
    {
        Host.DataPath = Environment.GetEnvironmentVariable("PLAYER_DATA") ?? Path.Combine(Environment.CurrentDirectory, "playerdata");
        Directory.CreateDirectory(Host.DataPath);
        SceneTable.Register();
        Host.Start("SceneLoadGame");
        // The boot runs on its own, as on a device, until the game leaves its first scene.
        for (int frames = 0; frames < BootSeconds * 60 && Host.CurrentScene == "SceneLoadGame" && !Host.QuitRequested; frames++)
            Frame();
        string line;
        while (!Host.QuitRequested && (line = Console.In.ReadLine()) != null)
        {
            string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
                continue;
            Console.WriteLine("> " + line.Trim());
            if (words[0] == "quit")
                break;
            try
            {
                Run(words);
            }
            catch (Exception e)
            {
                Console.WriteLine("player: " + (e.InnerException ?? e).Message);
            }
        }
        Host.Quit();
        return 0;
    }

    static string shownScene;

    /// <summary>Runs one frame and says when a new scene has loaded.</summary>
    static void Frame()
    {
        Host.Frame();
        if (Host.CurrentScene != shownScene)
            Console.WriteLine("scene " + (shownScene = Host.CurrentScene));
    }

    static void Run(string[] words)
    {
        switch (words[0])
        {
            case "wait":
                for (int frames = (int)Math.Round(Number(words[1]) * 60); frames > 0; frames--)
                    Frame();
                return;
            case "press":
                Press(words[1], words.Skip(2).ToArray());
                break;
            case "tap":
                Host.SetPointer(Number(words[1]), Number(words[2]));
                Host.PointerDown();
                Frame();
                Host.PointerUp();
                break;
            case "down":
                Host.SetPointer(Number(words[1]), Number(words[2]));
                Host.PointerDown();
                break;
            case "move":
                Host.SetPointer(Number(words[1]), Number(words[2]));
                break;
            case "up":
                Host.SetPointer(Number(words[1]), Number(words[2]));
                Host.PointerUp();
                break;
            case "key":
                Host.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
                break;
            case "focus":
                Host.SendToAll("OnApplicationFocus", words[1] == "on");
                break;
            case "screen":
                Host.SetScreen((int)Number(words[1]), (int)Number(words[2]));
                break;
            default:
                throw new ArgumentException("unknown command " + words[0]);
        }
        Frame();
    }

    /// <summary>Calls a public method on the live object of a game type, as a Button's listener does.</summary>
    static void Press(string target, string[] args)
    {
        int dot = target.LastIndexOf('.');
        string typeName = target.Substring(0, dot), methodName = target.Substring(dot + 1);
        MonoBehaviour script = Host.LiveScripts().FirstOrDefault(s => s.GetType().Name == typeName)
            ?? throw new ArgumentException("no live " + typeName);
        MethodInfo method = script.GetType().GetMethods().FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length)
            ?? throw new ArgumentException("no method " + target + " with " + args.Length + " arguments");
        ParameterInfo[] parameters = method.GetParameters();
        object[] values = new object[args.Length];
        for (int i = 0; i < args.Length; i++)
        {
            Type type = parameters[i].ParameterType;
            values[i] = type.IsEnum ? Enum.Parse(type, args[i], true) : Convert.ChangeType(args[i], type, CultureInfo.InvariantCulture);
        }
        method.Invoke(script, values);
    }

    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);
}
