/*
 * Tests the in-game menu and time control on a level opened from the main menu: pause and resume
 * by Escape, the pause button and focus loss; the controls screen; Retry, MainMenu and NextLevel;
 * the sound toggle kept across fresh starts; and fast-forward's time scale and music pitch. Pause
 * is judged by three signals checked together: TimeManager's flag, Time.timeScale, and whether
 * Retry shows in the menu bar.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class IngameTests
{
    /// <summary>
    /// The scene name that Open(0, 1) and the "level 0 1" command load.
    /// </summary>
    const string LEVEL = "W1 02 - filler";

    /// <summary>
    /// Returns only once the level is Playing, so the first inputs reach the live level rather than
    /// its intro.
    /// </summary>
    static GameRun StartLevel(int world = 0, int level = 1)
    {
        var run = GameRun.StartAtMenu();
        run.Open(world, level);
        run.RunUntil(() => WorldState.CurrentState == WorldState.State.Playing);
        return run;
    }


    /// <summary>
    /// Bob's forward position. It grows while he walks and holds still while the game is paused.
    /// </summary>
    static float BobZ { get { return GameObject.Find("Sleepwalker").transform.position.z; } }

    // The icon button shows in the in-game menu's bar.
    static bool InBar(string button)
    {
        var found = GameObject.Find(button);
        // True only for an active button whose direct parent is the bar's layout. A hidden button,
        // or one placed elsewhere, gives false.
        return found != null && found.activeInHierarchy && found.transform.parent != null && found.transform.parent.name == "Horizontal Layout";
    }

    static void AssertPaused(bool paused)
    {
        Assert.Equal(paused, TimeManager.IsPaused);
        // The time scale is 0 while paused and 1 otherwise. This check is only made where
        // fast-forward is not held.
        Assert.Equal(paused ? 0f : 1f, Time.timeScale);
        Assert.Equal(paused, InBar("Retry"));
    }

    [Fact]
    public void EscapeThePauseButtonAndLosingTheFocusPauseTheLevelAndResumeGoesOnWhereItStopped()
    {
        using var run = StartLevel();
        run.Input("wait 30", "key Escape");
        AssertPaused(true);
        float z = BobZ;
        run.Input("wait 120");
        // Bob has not moved during the 120 waited while paused.
        Assert.Equal(z, BobZ);
        run.Input("key Escape", "wait 30");
        AssertPaused(false);
        Assert.True(BobZ > z);

        run.Input("click PauseButton");
        AssertPaused(true);
        // Execute returns false here, so the pause menu opened by the pause button offers no
        // NextLevel. After resuming, Retry cannot be clicked either.
        Assert.False(run.Host.Execute("click NextLevel"));
        run.Input("click PauseButton");
        AssertPaused(false);
        Assert.False(run.Host.Execute("click Retry"));

        // Losing focus pauses the game. Regaining it does not resume, only Escape does.
        run.Input("focus off", "focus on", "wait 30");
        AssertPaused(true);
        run.Input("key Escape");
        AssertPaused(false);
    }

    [Fact]
    public void ShownControlsKeepThePauseUntilBackReturnsToThePauseMenu()
    {
        using var run = StartLevel();
        run.Input("key Escape", "click ShowControls", "wait 5");
        // The controls screen replaces the bar. Escape from it returns to the pause menu, still
        // paused, and a second Escape resumes.
        Assert.False(InBar("Retry"));
        run.Input("key Escape", "wait 30");
        Assert.True(TimeManager.IsPaused);
        Assert.True(InBar("Retry"));
        run.Input("key Escape");
        AssertPaused(false);
    }

    [Fact]
    public void RetryReloadsMainMenuGoesThroughLoadAndTheSoundToggleIsKeptAcrossStarts()
    {
        using var run = StartLevel();
        run.Input("key Escape", "click Retry");
        // Retry logs "Reload" and goes through the Load scene before the level comes back.
        Assert.True(run.Logged("Reload"));
        run.RunUntilScene("Load");
        run.RunUntilScene(LEVEL);
        run.RunUntil(() => WorldState.CurrentState == WorldState.State.Playing);
        AssertPaused(false);

        run.Input("key Escape", "click Sound");
        Assert.Equal(0f, AudioListener.volume);
        // Muting is written to the config file as Audio=False.
        Assert.Contains("Audio=False", File.ReadAllText(run.ConfigFile));
        run.Input("click MainMenu");
        run.RunUntilScene("Load");
        run.RunUntilScene("MainMenu");
        Assert.False(TimeManager.IsPaused);

        run.Start().RunUntilScene("MainMenu");
        // The mute is still in effect after a fresh start. Start resets the game's statics and
        // reloads PlayerPrefs.
        Assert.Equal(0f, AudioListener.volume);
        run.Input("level 0 1");
        run.RunUntilScene(LEVEL);
        run.Input("wait 400", "key Escape", "click Sound");
        Assert.Equal(1f, AudioListener.volume);
        run.Input("key Escape");
    }

    [Fact]
    public void AfterAWinNextLevelLoadsTheNextLevelOrItsCutsceneAndAfterGameOverRetryReloads()
    {
        using var run = StartLevel();
        run.RunUntil(() => WorldState.CurrentState == WorldState.State.YouWin);
        // The bar with Retry is not shown after a win, only after game over.
        Assert.False(InBar("Retry"));
        run.Input("wait 30", "click NextLevel");
        run.RunUntilScene("W1 03 - filler");

        run.Start().RunUntilScene("MainMenu");
        run.Input("level 0 7");
        run.RunUntilScene("W1 08 - filler");
        run.RunUntil(() => WorldState.CurrentState == WorldState.State.YouWin);
        run.Input("wait 30", "click NextLevel");
        // NextLevel after W1 08 leads to a cutscene instead of the next level.
        run.RunUntilScene("CutScene02");

        // Bob walks into the sleeping dog and wakes up for good.
        run.Start().RunUntilScene("MainMenu");
        run.Input("level 1 9");
        run.RunUntilScene("W2 10 - Dog intro");
        run.RunUntil(() => WorldState.CurrentState == WorldState.State.GameOver, 2000);
        run.Input("wait 30");
        Assert.True(InBar("Retry"));
        Assert.True(InBar("MainMenu"));
        run.Input("click Retry");
        // Retry after game over logs a level end with reason Retry.
        Assert.True(run.Logged("[Flurry] Level end: Retry"));
        run.RunUntilScene("Load");
        run.RunUntilScene("W2 10 - Dog intro");
    }

    [Fact]
    public void FastForwardSpeedsUpWhileHeldWithTheMusicsPitchAndTheSwitcherChangesTheTrack()
    {
        using var run = StartLevel();
        var music = GameObject.Find("WorldMusic").GetComponent<AudioSource>();
        Assert.True(music.isPlaying);
        Assert.Equal("world music", music.clip.name);

        run.Input("hold F", "wait 30");
        // Holding F doubles both the time scale and the music pitch. Pausing sets the scale to 0
        // and the pitch back to 1, and resuming while F is still held brings back 2.
        Assert.Equal(2f, Time.timeScale);
        Assert.Equal(2f, music.pitch);
        run.Input("key Escape", "wait 10");
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(1f, music.pitch);
        run.Input("key Escape", "wait 10");
        Assert.Equal(2f, Time.timeScale);
        run.Input("release F", "wait 10");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(1f, music.pitch);

        // Holding RightArrow for 60 and then waiting changes the music clip to its second track,
        // which keeps playing.
        run.Input("hold RightArrow", "wait 60", "release RightArrow", "wait 10");
        Assert.Equal("world music 2", music.clip.name);
        Assert.True(music.isPlaying);
    }
}
