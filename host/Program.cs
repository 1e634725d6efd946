// The host's part: starts the game's scene on the engine stand-in and feeds it typed commands.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

static class Program
{
    static int Main(string[] args)
    {
        // A file path given as the first argument supplies the commands; with no argument they are
        // read from standard input.
        TextReader input = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
        // The whole game is built before the first command is read, so every command acts on a
        // loaded scene.
        MainScene.Load();
        string line;
        while ((line = input.ReadLine()) != null)
        {
            // Splits on spaces and tabs and drops empty pieces, so "send  A  B" gives three parts;
            // blank lines and lines starting with # are then skipped.
            string[] p = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (p.Length == 0 || p[0].StartsWith("#")) continue;
            switch (p[0])
            {
                case "send":
                    if (p.Length < 3) { Console.WriteLine("usage: send PATH METHOD [ARG]"); break; }
                    string error = EngineHost.Tap(p[1], p[2], p.Length > 3 ? p[3] : null);
                    if (error != null) Console.WriteLine(error);
                    // A Frame call follows each send, touch and release, but not wait or screen.
                    EngineHost.Frame();
                    break;
                case "wait":
                    // Numbers are parsed with the invariant culture, so "0.5" reads the same under
                    // any system locale.
                    EngineHost.Run(float.Parse(p[1], CultureInfo.InvariantCulture));
                    break;
                case "touch":
                    EngineHost.Touch(float.Parse(p[1], CultureInfo.InvariantCulture), float.Parse(p[2], CultureInfo.InvariantCulture));
                    EngineHost.Frame();
                    break;
                case "release":
                    EngineHost.Release();
                    EngineHost.Frame();
                    break;
                case "screen":
                    Console.Write(EngineHost.ScreenText());
                    break;
                case "quit":
                    // quit saves PlayerPrefs and returns at once; reaching the end of the input
                    // saves the same way below.
                    PlayerPrefs.Save();
                    return 0;
                default:
                    Console.WriteLine("unknown command: " + p[0]);
                    break;
            }
        }
        PlayerPrefs.Save();
        return 0;
    }
}
