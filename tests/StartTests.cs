/*
 * Follows the scene order from start to main menu and checks that the splash screen holds for its
 * full length unless Escape skips it.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartRunsThroughTheSplashForItsLengthToTheMainMenu()
    {
        using var run = new GameRun().Start();
        run.RunUntilScene("SplashScreen");
        run.Input("wait 355");
        // After 355 waits the splash is still up, and the main menu must follow within 100 more.
        Assert.Equal("SplashScreen", Application.loadedLevelName);
        run.RunUntilScene("MainMenu", 100);
        Assert.Equal(new[] { "Initialize", "SplashScreen", "ControllerSplashScreen", "Load", "MainMenu" }, run.Scenes);
        Assert.True(run.Logged("[Log Achievements] Connect User"));
    }

    [Fact]
    public void EscapeSkipsTheSplashAtOnce()
    {
        using var run = new GameRun().Start();
        run.RunUntilScene("SplashScreen");
        run.Input("wait 5", "key Escape");
        // An Escape only five waits into the splash moves on to ControllerSplashScreen.
        Assert.Contains("ControllerSplashScreen", run.Scenes);
    }
}
