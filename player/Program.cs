using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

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
        Frame(); // the first scene's Start runs before the first command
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

    static string shownScene, shownPopups = "";

    /// <summary>Runs one frame and says when a new scene has loaded or the open popups or their texts change.</summary>
    static void Frame()
    {
        Host.Frame();
        if (Host.CurrentScene != shownScene)
            Console.WriteLine("scene " + (shownScene = Host.CurrentScene));
        string popups = Popups();
        if (popups != shownPopups)
            Console.WriteLine("popups: " + (shownPopups = popups));
        string music = Music();
        if (music != shownMusic)
            Console.WriteLine("music: " + (shownMusic = music));
        // the line in the dialogue box while it shows; on the frame that it opens it still holds the last dialogue's line,
        // which the new dialogue's first line replaces on the next
        WDialogueManager manager = Host.LiveScripts().OfType<WDialogueManager>().FirstOrDefault();
        bool box = manager != null && manager.dialogueBox.activeInHierarchy;
        string dialogue = box && shownBox ? manager.dialogueText.text : "";
        shownBox = box;
        if (dialogue != shownDialogue)
            Console.WriteLine("dialogue: " + (shownDialogue = dialogue));
        string score = Host.LiveScripts().OfType<WHUD>().FirstOrDefault()?.newScoreText1.text ?? "";
        if (score != shownScore)
            Console.WriteLine("score: " + (shownScore = score));
    }

    // the music, the line of the story dialogue and the level's score (as it counts up in the HUD) on screen, as last shown
    static string shownMusic = "", shownDialogue = "", shownScore = "";
    static bool shownBox;

    /// <summary>The music a player hears: the clip of the playing music source, nothing when it is stopped or muted.</summary>
    static string Music()
    {
        AudioSource source = Host.LiveScripts().OfType<WAudioMusic>().FirstOrDefault()?.loopSource;
        return source != null && source.isPlaying && source.volume > 0 ? source.clip.name : "";
    }

    /// <summary>The open popups, the top one last, each with the texts of its Text fields and of the Texts inside it.</summary>
    static string Popups()
    {
        var controller = Host.LiveScripts().OfType<WSingletonePopupController>().FirstOrDefault();
        if (controller == null)
            return "";
        return string.Join(", ", controller.openedPopups.Select(p =>
        {
            WPopup popup = p.Value.GetComponent<WPopup>();
            var texts = popup.GetType().GetFields().Where(f => f.FieldType == typeof(Text)).Select(f => (Text)f.GetValue(popup))
                .Concat(UnityEngine.Object.FindObjectsOfType<Text>().Where(t => Under(t.transform, p.Value.transform))).Distinct()
                .Where(t => t != null && t.text != "").Select(t => "\"" + t.text + "\"");
            return p.Key + (texts.Any() ? " (" + string.Join(", ", texts) + ")" : "");
        }));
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

    static bool Under(Transform t, Transform root) => t != null && (t == root || Under(t.parent, root));

    static bool Named(Transform t, string name) => t != null && (t.name == name || Named(t.parent, name));

    /// <summary>Calls a public method on the live object of a game type, as a Button's listener does, or taps its Button field.</summary>
    static void Press(string target, string[] args)
    {
        int dot = target.LastIndexOf('.');
        string typeName = target.Substring(0, dot), methodName = target.Substring(dot + 1);
        // TYPE:NAME takes one whose GameObject, or one that holds it, is named NAME; #N the one at index N of those (the first by default)
        string[] pick = typeName.Split('#'), named = pick[0].Split(':');
        MonoBehaviour script = Host.LiveScripts().Where(s => s.GetType().Name == named[0] && (named.Length == 1 || Named(s.transform, named[1])))
            .ElementAtOrDefault(pick.Length > 1 ? int.Parse(pick[1]) : 0) ?? throw new ArgumentException("no live " + typeName);
        // a Button's own onClick taps it
        object field = script.GetType().GetField(methodName)?.GetValue(script) ?? (methodName == "onClick" ? script : null);
        // one of the Buttons in an array, list or dictionary field is named by its index or key
        if (field is System.Collections.IDictionary buttons && args.Length == 1)
            field = buttons[Value(args[0], buttons.GetType().GetGenericArguments()[0])];
        else if (field is System.Collections.IList list && args.Length == 1)
            field = list[int.Parse(args[0])];
        if (field is Selectable control)
        {
            Click(control);
            return;
        }
        MethodInfo method = script.GetType().GetMethods().FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length)
            ?? script.GetType().GetMethods().FirstOrDefault(m => m.Name == methodName && Fits(m, args.Length))
            ?? throw new ArgumentException("no method " + target + " with " + args.Length + " arguments");
        ParameterInfo[] parameters = method.GetParameters();
        object[] values = new object[parameters.Length];
        for (int i = 0; i < parameters.Length; i++)
        {
            Type type = parameters[i].ParameterType;
            if (i >= args.Length && parameters[i].IsOptional)
                values[i] = parameters[i].DefaultValue;
            else if (i >= args.Length && type == typeof(PointerEventData)) // a pointer handler's, as the event system hands it over on a touch
                values[i] = new PointerEventData(EventSystem.current);
            else if (IsParams(method) && i == parameters.Length - 1)
            {
                // a params array (as ShowPopup's) takes the remaining words; for object, a whole number is an int
                Array rest = Array.CreateInstance(type.GetElementType(), args.Length - i);
                for (int j = 0; j < rest.Length; j++)
                    rest.SetValue(Value(args[i + j], type.GetElementType()), j);
                values[i] = rest;
            }
            else
                values[i] = Value(args[i], type);
        }
        method.Invoke(script, values);
    }

    /// <summary>A tap on the Button or Toggle that a public field holds: as in Unity, only an active, interactable one answers.</summary>
    static void Click(Selectable control)
    {
        if (!control.gameObject.activeInHierarchy || !control.interactable)
            throw new ArgumentException(control.name + " is not active");
        if (control is Button button)
            button.onClick.Invoke();
        else if (control is Toggle toggle)
            toggle.isOn = !toggle.isOn;
    }

    // optional parameters and a pointer's event data left out take their defaults; a params array takes any number of words
    static bool Fits(MethodInfo m, int count) =>
        m.GetParameters().Count(p => !p.IsOptional && !p.IsDefined(typeof(ParamArrayAttribute), false) && p.ParameterType != typeof(PointerEventData)) <= count
        && (count <= m.GetParameters().Length || IsParams(m));

    static bool IsParams(MethodInfo m) => m.GetParameters().LastOrDefault()?.IsDefined(typeof(ParamArrayAttribute), false) == true;

    static object Value(string word, Type type) =>
        type.IsEnum ? Enum.Parse(type, word, true)
        : type == typeof(object) ? (int.TryParse(word, out int n) ? n : word)
        : Convert.ChangeType(word, type, CultureInfo.InvariantCulture);

    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);
}
