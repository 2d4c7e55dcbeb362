// The host's part of the engine (Unity's player is absent): the project's settings, the scenes, and the input lines.
using System;
using System.IO;
using UnityEngine;

public partial class Host
{
    /// <summary>
    /// Finished turns true once Frames reaches frameLimit. The default int.MaxValue leaves only
    /// Engine.Quit to end a run.
    /// </summary>
    readonly int frameLimit;

    public Host(int frameLimit = int.MaxValue)
    {
        this.frameLimit = frameLimit;
    }

    public int Frames { get; private set; }
    public bool Finished { get { return Engine.QuitRequested || Frames >= frameLimit; } }

    /// <summary>Starts the game fresh at its first scene.</summary>
    public void Start()
    {
        // A desktop user has a Documents folder, where the game keeps its saves and settings.
        Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Documents"));
        // The engine is reset before settings are applied and scenes registered. Only then does
        // Engine.Start load "Initialize", so it finds the registered scene builders.
        Engine.Reset();
        Settings.Apply();
        Scenes.Register();
        Engine.Start("Initialize");
    }

    public void Frame()
    {
        Engine.Step();
        Frames++;
    }

    public void Run(int frames)
    {
        // Stops early once Finished, so "wait 100" after a quit steps no frames.
        for (int i = 0; i < frames && !Finished; i++) Frame();
    }

    /// <summary>Carries out one input line; false when the line is not understood.</summary>
    public bool Execute(string line)
    {
        // Splitting into at most two pieces keeps everything after the command as one argument.
        // "scroll  -1.5" gives "scroll" and "-1.5". A blank line yields no words and counts as
        // understood.
        var words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        string arg = words.Length > 1 ? words[1].Trim() : "";
        try
        {
            switch (words[0])
            {
                // A bare "wait" steps one frame. The key, button, scroll, focus and click commands
                // step one frame after their input. Hold, release, mousedown and mouseup only
                // change state.
                case "wait": Run(arg == "" ? 1 : int.Parse(arg)); return true;
                case "key": Input.TapKey(Input.ParseKey(arg)); Frame(); return true;
                case "hold": Input.HoldKey(Input.ParseKey(arg), true); return true;
                case "release": Input.HoldKey(Input.ParseKey(arg), false); return true;
                case "button": Input.TapButton(arg); Frame(); return true;
                case "mousedown": Input.HoldMouse(int.Parse(arg == "" ? "0" : arg), true); return true;
                case "mouseup": Input.HoldMouse(int.Parse(arg == "" ? "0" : arg), false); return true;
                case "scroll": Input.SetAxis("Mouse ScrollWheel", Number(arg, 0), true); Frame(); return true;
                // "level 1 3" calls LoadLevel(1, 3). A missing second number throws
                // IndexOutOfRangeException, which gives false.
                case "level": SceneManager.Instance.LoadLevel((int)Number(arg, 0), (int)Number(arg, 1)); return true;
                case "quit": Engine.Quit(); return true;
                case "focus": if (arg != "on" && arg != "off") return false; Engine.Focus(arg == "on"); Frame(); return true;
                case "click": if (arg != "") return Click(arg); Input.TapMouse(0); Frame(); return true;
                case "mouse": MoveMouse(arg); return true;
                case "look": Look(); return true;
                case "listen": Listen(); return true;
                case "subtitle": Subtitle(arg); return true;
            }
        }
        catch (FormatException) { }
        catch (ArgumentException) { }
        catch (IndexOutOfRangeException) { }
        // An unknown command falls out of the switch. A parse or argument failure is caught above.
        // Both end here as false.
        return false;
    }

    static float Number(string args, int index)
    {
        // Splits the arguments again and parses with the invariant culture, so "0.5" reads the
        // same under any locale.
        return float.Parse(args.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)[index], System.Globalization.CultureInfo.InvariantCulture);
    }
}
