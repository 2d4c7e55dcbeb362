using System.IO;
using Xunit;

public class ProgressTests
{
    const string AUTOSAVE = "auto(default_user).sav";

    [Fact]
    public void CompletedLevelsOpenTheNextAndAreReadBackAtTheNextStart()
    {
        using var run = new GameRun().Start();
        run.RunUntilScene("MainMenu");
        Assert.True(File.Exists(Path.Combine(run.SavesFolder, AUTOSAVE)));

        var scenes = SceneManager.Instance;
        for (int id = 0; id < 3; id++)
        {
            Assert.False(run.Logged("Grant achievement: UnderstandingTheBasics"));
            scenes.CurrentLevel = scenes.GetLevel(0, id);
            Assert.True(scenes.MarkAsComplete());
        }
        Assert.True(run.Logged("Grant achievement: UnderstandingTheBasics (ACHIEVEMENT_ID_00)"));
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
        File.WriteAllText(Path.Combine(run.SavesFolder, AUTOSAVE), "{\"Header\": {\"Identifier\": ");
        run.Start().RunUntilScene("MainMenu");
        Assert.True(SceneManager.Instance.GetLevel(0, 0).IsOpen);
        Assert.True(SceneManager.Instance.GetLevel(0, 1).IsLocked);
        Assert.Contains("\"Name\":\"W1 01 - Basic intro\"", File.ReadAllText(Path.Combine(run.SavesFolder, AUTOSAVE)));
    }
}
