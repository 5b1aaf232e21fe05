// The start: the host's part of running the game on the engine stand-in. It loads the opening
// scene, runs frames, and hands the player's commands (one a line on standard input) to the
// engine: frames N, wait SECONDS, until PATH, click PATH, type PATH TEXT, drag PATH DX DY, tap,
// back, key NAME, dialog ok|no, watch PATH, add PATH TYPE, set PATH TYPE.FIELD VALUE, scene NAME,
// dump, quit. Lines starting with # are skipped.
using System;
using System.Globalization;
using System.Threading;
using UnityEngine;

public static class Program
{
    static int frameMilliseconds;
    static string watchPath;
    static string watched;

    public static int Main(string[] args)
    {
        // The default is 2. A value that fails to parse leaves 0, and 0 or less means frames run
        // without any sleep.
        int.TryParse(Environment.GetEnvironmentVariable("GAME_FRAME_MS") ?? "2", out frameMilliseconds);
        OpeningScene.Load();
        // One frame runs before any command is read, so the opening objects get to start.
        Frames(1);

        string line;
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
                continue;
            Console.WriteLine("> " + line);
            try
            {
                // Run returns false only for quit. End of input or a quit request from the host
                // also ends the loop.
                if (!Run(line))
                    break;
            }
            catch (Exception e)
            {
                // A failing command, such as a bad number or a missing argument, is reported, and
                // the loop carries on with the next line.
                Console.WriteLine("! " + e.Message);
            }
        }
        return 0;
    }

    static void Frames(int count)
    {
        for (int i = 0; i < count && !Host.QuitRequested; i++)
        {
            Host.Frame();
            Watch();
            if (frameMilliseconds > 0)
                Thread.Sleep(frameMilliseconds);
        }
    }

    /// <summary>Prints the text of the watched object each time it changes.</summary>
    static void Watch()
    {
        GameObject go = watchPath != null ? Host.Find(watchPath) : null;
        UnityEngine.UI.Text text = go != null ? go.GetComponent<UnityEngine.UI.Text>() : null;
        // Text is printed only when it changes. watched goes back to null when the object or its
        // Text disappears, so the text prints again once it returns.
        if (text != null && text.text != watched)
            Console.WriteLine("~ " + watchPath + " \"" + text.text + "\"");
        watched = text != null ? text.text : null;
    }

    static bool Run(string line)
    {
        // The line is split at the first space only, giving the command word and the rest.
        string[] words = line.Split(new char[] { ' ' }, 2);
        string rest = words.Length > 1 ? words[1].Trim() : string.Empty;
        switch (words[0])
        {
            case "frames":
                Frames(rest.Length > 0 ? int.Parse(rest) : 1);
                break;
            case "wait":
                // Seconds become frames at 30 per second, rounded up. For example, wait 0.5 runs
                // 15 frames, and wait 0.51 runs 16.
                Frames((int)Math.Ceiling(float.Parse(rest, CultureInfo.InvariantCulture) * 30f));
                break;
            case "until":
                {
                    // The limit is 30 seconds of wall-clock time, not a number of frames, so the
                    // frame sleep changes how many frames run.
                    DateTime end = DateTime.Now.AddSeconds(30);
                    while (Host.Find(rest) == null && DateTime.Now < end && !Host.QuitRequested)
                        Frames(1);
                    if (Host.Find(rest) == null)
                        Console.WriteLine("! " + rest + " did not appear");
                }
                break;
            case "watch":
                watchPath = rest;
                // watched is reset so that the next frame prints the current text straight away.
                watched = null;
                break;
            case "dialog":
                {
                    DateTime end = DateTime.Now.AddSeconds(30);
                    // This waits up to 30 seconds for either kind of dialog. Only "ok" answers OK,
                    // and any other word answers NO.
                    while (BaseAndroidPopup.Open.Count + IOSMessage.Open.Count == 0 && DateTime.Now < end && !Host.QuitRequested)
                        Frames(1);
                    if (!BaseAndroidPopup.Answer(rest == "ok" ? AndroidDialogResult.OK : AndroidDialogResult.NO) && !IOSMessage.Answer())
                        Console.WriteLine("! no dialog is open");
                    Frames(1);
                }
                break;
            case "click":
                if (!Host.Click(rest))
                    Console.WriteLine("! nothing to click at " + rest);
                Frames(1);
                break;
            case "type":
                {
                    // The text may contain spaces, since only the first space separates the path
                    // from the text.
                    string[] parts = rest.Split(new char[] { ' ' }, 2);
                    if (!Host.Type(parts[0], parts.Length > 1 ? parts[1] : string.Empty))
                        Console.WriteLine("! no input field at " + parts[0]);
                    Frames(1);
                }
                break;
            case "drag":
                {
                    string[] parts = rest.Split(' ');
                    if (!Host.Drag(parts[0], float.Parse(parts[1], CultureInfo.InvariantCulture), float.Parse(parts[2], CultureInfo.InvariantCulture)))
                        Console.WriteLine("! nothing to drag at " + parts[0]);
                    Frames(1);
                }
                break;
            case "tap":
                Host.Tap();
                Frames(1);
                break;
            case "back":
                Host.Key(KeyCode.Escape);
                Frames(1);
                break;
            case "key":
                // Key names are matched without regard to case. An unknown name throws, and the
                // error is reported.
                Host.Key((KeyCode)Enum.Parse(typeof(KeyCode), rest, true));
                Frames(1);
                break;
            case "add":
                {
                    string[] parts = rest.Split(new char[] { ' ' }, 2);
                    if (Host.Add(parts[0], parts[1]) == null)
                        Console.WriteLine("! cannot add " + rest);
                    Frames(1);
                }
                break;
            case "set":
                {
                    string[] parts = rest.Split(new char[] { ' ' }, 3);
                    if (!Host.Set(parts[0], parts[1], parts[2]))
                        Console.WriteLine("! cannot set " + rest);
                    Frames(1);
                }
                break;
            case "scene":
                {
                    // The name is looked up as a type in the Scene namespace, inside the assembly
                    // that holds Scene.Base.
                    Type scene = typeof(Scene.Base).Assembly.GetType("Scene." + rest);
                    if (scene == null || SceneManager.Instance == null)
                        Console.WriteLine("! no scene " + rest);
                    else
                        SceneManager.Instance.LoadScene(scene);
                    Frames(1);
                }
                break;
            case "dump":
                // Unlike the input commands, dump runs no frame afterwards.
                Console.Write(Host.Dump());
                break;
            case "quit":
                return false;
            default:
                Console.WriteLine("! unknown command " + words[0]);
                break;
        }
        return true;
    }
}
