// Runs the game in this process as play does, for one test: its own user folder, its log, and fresh starts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class GameRun : IDisposable
{
    /// <summary>
    /// A new folder for each run, so saves and prefs never carry over between tests. Dispose
    /// deletes it.
    /// </summary>
    public readonly string Home = Path.Combine(Path.GetTempPath(), "sleepwalker-test-" + Guid.NewGuid().ToString("N"));
    public readonly List<string> Log = new List<string>();
    public readonly List<string> Scenes = new List<string>();
    public Host Host { get; private set; }

    // The game's statics that a level or a setting changes, as a new process has them.
    static readonly Dictionary<FieldInfo, object> fresh = new[]
        { typeof(PersistenceManager), typeof(AudioManager), typeof(TimeManager), typeof(AchievementUnlocker), typeof(AutomaticCameraIntroMove) }
        .SelectMany(type => type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
        .Where(field => !field.IsLiteral && !field.IsInitOnly)
        .ToDictionary(field => field, field => field.GetValue(null));

    public GameRun(bool debugBuild = true)
    {
        Directory.CreateDirectory(Home);
        // The game builds its Documents path from HOME, which puts SavesFolder and ConfigFile
        // under Home.
        Environment.SetEnvironmentVariable("HOME", Home);
        PlayerPrefs.FilePath = Path.Combine(Home, "prefs.json");
        Debug.isDebugBuild = debugBuild;
        // Both handlers are removed in Dispose. If left attached, a later run's messages and
        // scenes would land in this run's lists.
        Application.logMessageReceived += OnLog;
        Engine.SceneLoaded += Scenes.Add;
    }

    public string SavesFolder { get { return Path.Combine(Home, "Documents", "My Games", PersistenceManager.GAME_NAME, "Saves"); } }
    public string ConfigFile { get { return Path.Combine(Home, "Documents", "My Games", PersistenceManager.GAME_NAME, "config.ini"); } }

    /// <summary>
    /// Entries other than plain logs get their type in front, such as "Exception: ...", which tests
    /// look for with StartsWith.
    /// </summary>
    void OnLog(string message, string stack, LogType type) { Log.Add(type == LogType.Log ? message : type + ": " + message); }

    /// <summary>Starts the game afresh, as a new process would: nothing kept in memory from a start before.</summary>
    public GameRun Start()
    {
        // These values were read once, when this class was first used, before any run. Const and
        // readonly fields are left out because they cannot be reset this way.
        foreach (var field in fresh) field.Key.SetValue(null, field.Value);
        // The prefs file is read again, so whatever an earlier start saved comes back as it would
        // after a real restart.
        PlayerPrefs.Reload();
        Host = new Host();
        Host.Start();
        return this;
    }

    /// <summary>Starts the game afresh and runs it to the main menu.</summary>
    public static GameRun StartAtMenu()
    {
        var run = new GameRun().Start();
        run.RunUntilScene("MainMenu");
        return run;
    }

    /// <summary>Opens level L of world W as the level select menu would, and runs until it is loaded.</summary>
    public void Open(int world, int level)
    {
        Input("level " + world + " " + level);
        RunUntilScene(SceneManager.Instance.GetLevel(world, level).Name);
    }

    public void RunUntilScene(string scene, int maxFrames = 3000)
    {
        for (int i = 0; i < maxFrames && Application.loadedLevelName != scene; i++) Host.Frame();
        // Asserted after the loop, so a timeout fails showing the scene that was actually reached.
        Assert.Equal(scene, Application.loadedLevelName);
    }

    public void RunUntil(Func<bool> done, int maxFrames = 1500)
    {
        for (int i = 0; i < maxFrames && !done(); i++) Host.Frame();
        Assert.True(done());
    }

    public void Input(params string[] lines)
    {
        // Execute returns false when a command cannot be carried out, such as a click on a button
        // that is not shown, and the line becomes the failure message. Tests that expect false
        // call Host.Execute directly.
        foreach (var line in lines) Assert.True(Host.Execute(line), line);
    }

    public bool Logged(string text) { return Log.Any(l => l.Contains(text)); }

    public void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        Engine.SceneLoaded -= Scenes.Add;
        Engine.Reset();
        // Put back for the next run, whatever the test set it to.
        Application.platform = RuntimePlatform.LinuxPlayer;
        Directory.Delete(Home, true);
    }
}
