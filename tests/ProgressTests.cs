/*
 * Checks that level progress survives a restart. A desktop player keeps it in a file in the saves
 * folder and a mobile player in a PlayerPrefs key. Completing levels opens the next one, and the
 * third completion in world 0 grants an achievement. A truncated autosave is replaced with fresh
 * level data instead of stopping the start.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class ProgressTests
{
    const string AUTOSAVE = "auto(default_user).sav";

    [Theory]
    [InlineData(RuntimePlatform.LinuxPlayer)]
    [InlineData(RuntimePlatform.Android)]
    public void CompletedLevelsOpenTheNextAndAreReadBackAtTheNextStart(RuntimePlatform platform)
    {
        using var run = new GameRun();
        Application.platform = platform;
        run.Start().RunUntilScene("MainMenu");
        // A mobile player keeps its progress in PlayerPrefs, a desktop player in a file.
        Assert.Equal(!Application.isMobilePlatform, File.Exists(Path.Combine(run.SavesFolder, AUTOSAVE)));
        Assert.Equal(Application.isMobilePlatform, PlayerPrefs.HasKey("Autosave (default_user)"));

        var scenes = SceneManager.Instance;
        for (int id = 0; id < 3; id++)
        {
            // The achievement must not be logged before the third level is complete.
            Assert.False(run.Logged("Grant achievement: UnderstandingTheBasics"));
            scenes.CurrentLevel = scenes.GetLevel(0, id);
            Assert.True(scenes.MarkAsComplete());
        }
        Assert.True(run.Logged("Grant achievement: UnderstandingTheBasics (ACHIEVEMENT_ID_00)"));
        // Completing indices 0 to 2 opens index 3 and leaves index 4 locked.
        Assert.True(scenes.GetLevel(0, 3).IsOpen);
        Assert.True(scenes.GetLevel(0, 4).IsLocked);
        scenes.LoadMenu();

        run.Start().RunUntilScene("MainMenu");
        Assert.True(SceneManager.Instance.GetLevel(0, 2).IsComplete);
        Assert.True(SceneManager.Instance.GetLevel(0, 3).IsOpen);
    }

    [Fact]
    public void DamagedAutosaveGivesFreshLevels()
    {
        using var run = new GameRun();
        Directory.CreateDirectory(run.SavesFolder);
        // The autosave is cut off in the middle of its JSON header.
        File.WriteAllText(Path.Combine(run.SavesFolder, AUTOSAVE), "{\"Header\": {\"Identifier\": ");
        run.Start().RunUntilScene("MainMenu");
        Assert.True(SceneManager.Instance.GetLevel(0, 0).IsOpen);
        Assert.True(SceneManager.Instance.GetLevel(0, 1).IsLocked);
        // The fresh data is written back to the autosave, including the first level's name.
        Assert.Contains("\"Name\":\"W1 01 - Basic intro\"", File.ReadAllText(Path.Combine(run.SavesFolder, AUTOSAVE)));
    }
}
