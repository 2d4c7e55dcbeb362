// The start of the game: runs it as Unity's player would, reading input lines from standard input (see Host).
using System;
using System.Linq;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        int limit = int.MaxValue;
        int at = Array.IndexOf(args, "--frames");
        if (at >= 0 && at + 1 < args.Length) limit = int.Parse(args[at + 1]);
        Debug.isDebugBuild = !args.Contains("--release");
#if UNITY_ANDROID
        Application.platform = RuntimePlatform.Android;
#elif UNITY_IOS
        Application.platform = RuntimePlatform.IPhonePlayer;
#endif

        Application.logMessageReceived += (message, stack, type) =>
            Console.WriteLine(type == LogType.Log ? message : "[" + type + "] " + message + (type == LogType.Exception ? "\n" + stack : ""));
        Engine.SceneLoaded += scene => Console.WriteLine("[Scene] " + scene);

        var host = new Host(limit);
        host.Start();
        string line;
        while (!host.Finished && (line = Console.ReadLine()) != null)
        {
            if (!host.Execute(line)) Console.WriteLine("[Host] unknown input: " + line);
        }
        while (!host.Finished) host.Frame();
        if (!Engine.QuitRequested) Engine.Quit();
        return 0;
    }
}
