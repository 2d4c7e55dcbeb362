/*
 * Checks the config file. The sound toggle is written to it and mutes the next start. Hand-edited
 * Debug and UnlockAllLevels keys take effect even on a release build. Without them, a release
 * build logs no debug lines and keeps levels locked.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class SettingsTests
{
    [Fact]
    public void SoundSettingIsKeptInTheConfigFileAndMutesTheNextStart()
    {
        using var run = new GameRun().Start();
        run.RunUntilScene("SplashScreen");
        AudioManager.ToggleSound();
        Assert.Contains("Audio=False", File.ReadAllText(run.ConfigFile));

        run.Start().RunUntilScene("SplashScreen");
        Assert.Equal(0f, AudioListener.volume);
        Assert.False(AudioManager.active);
    }

    [Fact]
    public void UserEditedConfigTurnsOnDebugLoggingAndUnlocksEveryLevel()
    {
        using var run = new GameRun(debugBuild: false);
        Directory.CreateDirectory(Path.GetDirectoryName(run.ConfigFile));
        // One key is written with spaces around the equals sign and one without.
        File.WriteAllText(run.ConfigFile, "Debug = True\nUnlockAllLevels=True\n");
        run.Start().RunUntilScene("SplashScreen");
        // This debug line appears only because of Debug = True, and the release test below expects
        // it to be missing.
        Assert.True(run.Logged("Load Splash Screen"));
        Assert.All(SceneManager.Instance.GetLevels(), level => Assert.True(level.IsComplete));
    }

    [Fact]
    public void ReleaseBuildKeepsDebugLinesQuiet()
    {
        using var run = new GameRun(debugBuild: false).Start();
        run.RunUntilScene("SplashScreen");
        Assert.False(run.Logged("Load Splash Screen"));
        Assert.True(SceneManager.Instance.GetLevel(0, 1).IsLocked);
    }
}
