/*
 * Drives the menus through GameRun's scripted input commands and checks the screen through two
 * helpers. Shown looks for a label among both uGUI Text objects and the immediate-mode items
 * recorded in GUI.Shown. LevelStates reads each level button's state from the texture region of
 * its decoration. Complete writes progress straight through the SceneManager singleton, so a test
 * can unlock levels between scene loads before the menu builds its buttons. Each test starts its
 * own run, and some restart the game inside it with Start to check what was kept.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    static bool Shown(string text)
    {
        // The match is exact, and a label counts whether it comes from a Text component or from
        // the recorded GUI items.
        return Object.FindObjectsOfType<Text>().Any(t => t.text == text) || GUI.Shown.Any(i => i.text == text);
    }

    static void Complete(int world, int level)
    {
        var scenes = SceneManager.Instance;
        scenes.CurrentLevel = scenes.GetLevel(world, level);
        scenes.MarkAsComplete();
        // Clearing CurrentLevel afterwards leaves the manager with no current level, as it was
        // before the call.
        scenes.CurrentLevel = null;
    }

    // The level buttons on the screen, left to right, by the region of the decoration drawn last on each.
    static string[] LevelStates()
    {
        // Only decorations lying wholly inside the screen width count, so buttons of other pages
        // are left out. Decorations are grouped by their rounded x, one group per button. A last
        // texCoords.x of 0.5 reads as open, otherwise a texCoords.y of 0.5 reads as locked, and
        // anything else reads as complete.
        return GUI.Shown.Where(i => i.image != null && i.image.name == "level decoration" && i.screenRect.x >= 0f && i.screenRect.xMax <= Screen.width)
            .GroupBy(i => Mathf.RoundToInt(i.screenRect.x)).OrderBy(g => g.Key)
            .Select(g => g.Last().texCoords.x == 0.5f ? "open" : g.Last().texCoords.y == 0.5f ? "locked" : "complete").ToArray();
    }

    [Fact]
    public void MainMenuEyeFollowsTheMouseAndPlayLeadsThroughWorldAndLevelSelectToALevel()
    {
        using var run = GameRun.StartAtMenu();
        run.Input("wait 120", "mouse 100 360", "wait 60");
        var eye = GameObject.Find("EyeSphere").transform;
        float left = eye.forward.x;
        run.Input("mouse 1180 360", "wait 60");
        // Moving the mouse from x 100 to x 1180 must turn the eye's forward vector to the right by
        // more than 0.1.
        Assert.True(eye.forward.x > left + 0.1f);

        run.Input("click Play", "wait 60", "click World 1", "wait 100");
        Assert.True(Shown("Choose a dream"));
        run.Input("click Back", "wait 100");
        Assert.False(Shown("Choose a dream"));
        Assert.True(Shown("World 2"));

        // LeftArrow and then Interact on the first page must pick no level, so TargetLevel stays
        // null.
        run.Input("click World 1", "wait 100", "key LeftArrow", "wait 1", "button Interact", "wait 100");
        Assert.Null(SceneManager.Instance.TargetLevel);
        run.Input("key RightArrow", "button Interact", "wait 100");
        // RightArrow followed by Interact picks world 0, level 0, and its cutscene starts loading.
        Assert.Equal(SceneManager.Instance.GetLevel(0, 0), SceneManager.Instance.TargetLevel);
        Assert.True(run.Logged("Load Scene Async CutScene01"));
        // the bell rings on past the menu, and its player is gone when it ends
        var bell = GameObject.Find("OneShot");
        Assert.Equal("bell", bell.GetComponent<AudioSource>().clip.name);
        // The limit given to RunUntil is 200, and the test fails if the OneShot object outlives
        // it.
        run.RunUntil(() => bell == null, 200);
    }

    [Fact]
    public void CreditsLoadsTheCreditsSceneAndExitQuits()
    {
        using var run = GameRun.StartAtMenu();
        run.Input("wait 120", "click Credits", "wait 60");
        Assert.True(run.Logged("Load Scene Async End Scene"));

        // Start restarts the game in the same run, so Exit is tried from a fresh main menu.
        run.Start().RunUntilScene("MainMenu");
        run.Input("wait 120", "click Exit", "wait 60");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void LevelSelectShowsEachLevelsStatePageByPageAndHardWorldsOpenByTheirOwnRule()
    {
        using var run = new GameRun().Start();
        run.RunUntilScene("SplashScreen");
        // Level indices 0 to 3 of world 0 are completed while the splash is showing, before the
        // menu reads them.
        for (int i = 0; i < 4; i++) Complete(0, i);
        run.RunUntilScene("MainMenu");
        run.Input("wait 120", "click Play", "wait 60", "click World 1", "wait 100");
        // The opened page shows a complete, an open and a locked button, with the label "5" on
        // screen and "6" not.
        Assert.Equal(new[] { "complete", "open", "locked" }, LevelStates());
        Assert.True(Shown("5"));
        Assert.False(Shown("6"));
        // The arrow rectangles are taken now, because further on the arrows are pressed with raw
        // mouse events rather than by name.
        var arrows = GUI.Shown.Where(i => i.style.EndsWith("Arrow")).ToDictionary(i => i.style, i => i.screenRect);
        run.Input("click LeftArrow", "wait 30");
        Assert.Equal(new[] { "complete", "complete", "complete" }, LevelStates());

        // a key pressed while the mouse holds an arrow turns the menu to the keyboard's rules: the arrows stop at the ends
        foreach (var arrow in new[] { "LeftArrow", "RightArrow", "RightArrow", "RightArrow", "RightArrow", "RightArrow" })
        {
            var rect = arrows[arrow];
            // GUI rectangles measure y from the top and mouse input from the bottom, so the
            // centre's y is flipped against Screen.height. InvariantCulture keeps a dot as the
            // decimal separator on any machine.
            run.Input(string.Format(CultureInfo.InvariantCulture, "mouse {0} {1}", rect.x + rect.width / 2f, Screen.height - rect.y - rect.height / 2f),
                "mousedown", "wait 1", "key B", "mouseup", "wait 30");
        }
        Assert.DoesNotContain(run.Log, l => l.StartsWith("Exception"));
        // After one left press and five right presses, the run must log no exception and stop on a
        // page of three locked levels.
        Assert.Equal(new[] { "locked", "locked", "locked" }, LevelStates());

        // All 15 levels of worlds 0 and 1 are completed.
        for (int i = 4; i < 15; i++) Complete(0, i);
        for (int i = 0; i < 15; i++) Complete(1, i);
        run.Input("click Back", "wait 100", "click World 1 - HARD", "wait 100");
        Assert.Equal(new[] { "open", "locked", "locked" }, LevelStates());
        // Execute returns false here because World 2 - HARD cannot be clicked yet.
        Assert.False(run.Host.Execute("click World 2 - HARD"));

        // Completing only the first level of world index 2 is enough to open World 2 - HARD, whose
        // first page then shows three open buttons.
        Complete(2, 0);
        run.Input("click Back", "wait 100", "click World 2 - HARD", "wait 100");
        Assert.Equal(new[] { "open", "open", "open" }, LevelStates());
        run.Input("click 2", "wait 100");
        Assert.True(run.Logged("Load Scene Async W2 02 - Fan intro"));
        // The button labelled "2" in World 2 - HARD is world index 3, level index 1.
        Assert.Equal(SceneManager.Instance.GetLevel(3, 1), SceneManager.Instance.CurrentLevel);
    }

    [Fact]
    public void OptionsChangeApplyAreSavedAndAreBackAfterARestart()
    {
        using var run = GameRun.StartAtMenu();
        run.Input("wait 120", "click Options", "wait 30", "click Language/RightButton", "click Image effects/LeftButton",
            "click Anti-aliasing/RightButton", "click Anti-aliasing/RightButton", "click Resolution/RightButton",
            "click Full screen/LeftButton", "click Sound", "click Virtual controller", "click OK", "wait 30");
        // Two Anti-aliasing steps give 4, Resolution gives a height of 800, and the Sound toggle
        // gives a volume of 0.
        Assert.Equal(4, QualitySettings.antiAliasing);
        Assert.Equal(800, Screen.height);
        Assert.False(Screen.fullScreen);
        Assert.Equal(0f, AudioListener.volume);
        Assert.True(ControllerHandler.useVirtualJoystick);
        Assert.Contains("Audio=False", File.ReadAllText(run.ConfigFile));
        run.Input("wait 100");
        // The Play button now reads "Spil", so the language change has been applied.
        Assert.True(Shown("Spil"));

        run.Start().RunUntilScene("MainMenu");
        // After the restart each setting is read back from what OK saved.
        Assert.Equal(QualityManager.AntiAliasingAmount.X4, QualityManager.Instance.AntiAliasing);
        Assert.False(QualityManager.Instance.ImageEffectsEnabled);
        Assert.Equal(800, Screen.height);
        Assert.False(Screen.fullScreen);
        Assert.Equal(0f, AudioListener.volume);
        // The Options button is clicked by its new label.
        run.Input("wait 120", "click Indstillinger", "wait 30");
        Assert.True(Shown("Dansk"));
        Assert.True(Shown("x4"));
        Assert.True(Shown("1280x800"));
    }

    [Fact]
    public void BackStepsOutOfControlsAndOptionsWithoutSavingAndEscapeAtTheMainMenuQuits()
    {
        using var run = GameRun.StartAtMenu();
        run.Input("wait 120", "click Options", "wait 30", "click Show controls", "wait 30");
        // "Show controls" disappearing shows that the controls screen has replaced the options
        // screen.
        Assert.False(Shown("Show controls"));
        run.Input("click Back", "wait 30", "click Language/RightButton", "key Escape", "wait 120");
        // The language change made before Escape is dropped, and index 0 stays.
        Assert.Equal(0, LocalizationManager.Language);
        Assert.True(Shown("Play"));
        // The first Escape only goes back to the main menu. The second one quits.
        Assert.False(Engine.QuitRequested);
        run.Input("key Escape", "wait 60");
        Assert.True(Engine.QuitRequested);
    }
}
