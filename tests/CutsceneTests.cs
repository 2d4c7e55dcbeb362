using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class CutsceneTests
{
    const string FIRST_LEVEL = "W1 01 - Basic intro";

    /// <summary>
    /// Runs a fixed number of frames with no stop condition, so the checks after it see the state
    /// at an exact point in time.
    /// </summary>
    static void Frames(GameRun run, int frames)
    {
        for (int i = 0; i < frames; i++) run.Host.Frame();
    }

    [Fact]
    public void ALevelsCutscenePassesThroughItsPartsWithFadesAndSoundThenTheLevelLoads()
    {
        using var run = GameRun.StartAtMenu();
        run.Input("level 0 0");
        run.RunUntilScene("CutScene01");
        var black = UnityEngine.Object.FindObjectOfType<GUITexture>();
        var voice = GameObject.Find("Voice").GetComponent<AudioSource>();
        // The full-screen GUITexture starts opaque, so the cutscene opens on black and fades in.
        Assert.Equal(1f, black.color.a);

        Frames(run, 60);
        // Sixty frames in, the fade is halfway and the camera is still on its way. By 120 frames
        // it rests at x 8 with size 4.
        Assert.InRange(black.color.a, 0.1f, 0.9f);
        Assert.InRange(Camera.main.transform.position.x, 1f, 7f);
        Assert.False(voice.isPlaying);

        Frames(run, 60);
        Assert.Equal(8f, Camera.main.transform.position.x, 1);
        Assert.Equal(4f, Camera.main.orthographicSize, 1);
        Frames(run, 60);
        Assert.InRange(black.color.a, 0.1f, 0.9f);
        // The voice starts only in a later part, after the second fade.
        Assert.True(voice.isPlaying);

        run.RunUntilScene(FIRST_LEVEL, 200);
        // Counts only the scenes after the last MainMenu load, which drops the menu's own loads.
        // Each scene change passes through Load.
        Assert.Equal(new[] { "Load", "CutScene01", "Load", FIRST_LEVEL }, run.Scenes.Skip(run.Scenes.LastIndexOf("MainMenu") + 1));
    }

    [Fact]
    public void EscapeSkipsTheCutsceneToTheLevel()
    {
        using var run = GameRun.StartAtMenu();
        run.Input("level 0 0");
        run.RunUntilScene("CutScene01");
        run.Input("wait 30", "key Escape");
        // No frame runs after Escape, so the skip starts the Load scene at once.
        Assert.Equal("Load", Application.loadedLevelName);
        run.RunUntilScene(FIRST_LEVEL, 60);
    }

    [Fact]
    public void SubtitlesBringTheirManagerFromResourcesAndShowAndHideTheText()
    {
        using var run = GameRun.StartAtMenu();
        Assert.Null(UnityEngine.Object.FindObjectOfType<SubtitleManager>());
        run.Input("subtitle top Bob is asleep", "subtitle center Wake up", "look");
        Assert.True(run.Logged("[Screen] text \"Bob is asleep\"") && run.Logged("[Screen] text \"Wake up\""));
        run.Log.Clear();
        run.Input("subtitle hide", "look");
        Assert.False(run.Logged("[Screen] text"));

        // A new scene holds no manager: the next call makes one again.
        run.Input("level 0 1");
        run.RunUntilScene("W1 02 - filler");
        run.Input("subtitle top Again");
        Assert.Equal("Again", UnityEngine.Object.FindObjectsOfType<SubtitleManager>().Single().topText.text);
    }

    [Fact]
    public void TheEndOfWorldTwoPlaysTheEndingAndTheEndSceneWhoseCreditsRollBackToTheMenu()
    {
        using var run = GameRun.StartAtMenu();
        run.Input("level 1 14");
        run.RunUntilScene("W2 15 - filler");
        for (int i = 0; i < 1500 && WorldState.CurrentState != WorldState.State.YouWin; i++) run.Host.Frame();
        // NextLevel cannot be clicked until the win screen shows it, so the click is retried each
        // frame.
        for (int i = 0; i < 300 && !run.Host.Execute("click NextLevel"); i++) run.Host.Frame();
        run.RunUntilScene("CutScene05", 300);
        run.RunUntilScene("End Scene", 600);
        // Reaching the end scene alone does not grant the achievement. It comes only once the
        // credits roll on to the menu.
        Assert.False(run.Logged("PatienceIsAVirtue"));

        var bob = GameObject.Find("Sleepwalker").transform;
        // Bob waits for the dog's landing pause before he walks.
        for (int i = 0; i < 300 && WorldState.CurrentState != WorldState.State.ShortPause; i++) run.Host.Frame();
        Frames(run, 90);
        Assert.Equal(WorldState.State.ShortPause, WorldState.CurrentState);
        Assert.Equal(0f, bob.position.z, 1);
        for (int i = 0; i < 900 && WorldState.CurrentState != WorldState.State.YouWin; i++) run.Host.Frame();
        Assert.InRange(bob.position.z, Scenes.END_DOOR_Z, Scenes.END_BED_Z);
        for (int i = 0; i < 300 && PlayerState.CurrentState != PlayerState.State.Despawning; i++) run.Host.Frame();
        Assert.Equal(PlayerState.State.Despawning, PlayerState.CurrentState);

        run.RunUntilScene("MainMenu", 1200);
        Assert.True(run.Logged("Grant achievement: PatienceIsAVirtue"));
    }

    [Fact]
    public void CreditsFromTheMainMenuRollAndBackReturnsToTheMenuWithoutThePatienceAchievement()
    {
        using var run = GameRun.StartAtMenu();
        run.Input("wait 120", "click Credits");
        run.RunUntilScene("End Scene", 300);
        var credits = GameObject.Find("Credits").transform;
        run.Input("wait 120");
        // After 120 frames the credits have scrolled above y 10.
        Assert.True(credits.position.y > 10f);

        run.Input("button Back");
        run.RunUntilScene("MainMenu", 300);
        // Credits entered from the menu never grant it.
        Assert.False(run.Logged("PatienceIsAVirtue"));
    }
}
