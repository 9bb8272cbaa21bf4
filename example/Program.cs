// Does the engine's part of starting the game, as Unity and the scene would: the scene's objects,
// Appdelegete on _Global, and the frame loop. Standard input drives it: show, click NAME,
// type NAME TEXT, quit.
using System;
using System.Threading;
using UnityEngine;

public static class Example
{
    public static void Main(string[] args)
    {
        if (args.Length > 0)
        {
            AppConfig.Config.CDNUrl = args[0];
        }
        CreateScene();

        bool running = true;
        Thread input = new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string command = line.Trim();
                EngineLoop.Post(() => running = Execute(command));
            }
            EngineLoop.Post(() => running = false);
        });
        input.IsBackground = true;
        input.Start();

        EngineLoop.Run(() => running);
    }

    /// <summary>
    /// The scene's objects, with logging to the console as the scene sets it.
    /// </summary>
    public static void CreateScene()
    {
        Debuger.EnableLog = true;
        Debuger.EnableConsoleShow = true;

        new GameObject("Main Camera").AddComponent<Camera>();
        new GameObject("_UIRoot", typeof(RectTransform));
        GameObject global = new GameObject("_Global");
        global.AddComponent<DontDestroyGameObject>();
        global.AddComponent<Appdelegete>();
    }

    private static bool Execute(string command)
    {
        string[] words = command.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return true;
        }
        switch (words[0])
        {
            case "quit":
                return false;
            case "show":
                Console.WriteLine(EngineLoop.Show());
                break;
            case "click":
                if (words.Length < 2 || !EngineLoop.Click(words[1]))
                {
                    Console.WriteLine("no active button: " + command);
                }
                break;
            case "type":
                if (words.Length < 2 || !EngineLoop.Type(words[1], words.Length > 2 ? words[2] : string.Empty))
                {
                    Console.WriteLine("no active input field: " + command);
                }
                break;
            default:
                Console.WriteLine("commands: show, click NAME, type NAME TEXT, quit");
                break;
        }
        return true;
    }
}
