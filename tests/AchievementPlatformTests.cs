/*
 * Tests drive both achievement platform wrappers through Initialize, ConnectUser, grants and
 * progress increments. Results are checked through the grant callback and through GameRun's
 * captured log lines. Each log line carries the active social platform's name, the achievement id,
 * and either a percentage or a step count.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

public class AchievementPlatformTests
{
    [Fact]
    public void GameCenterGrantsAndReportsProgressOnceConnected()
    {
        using var run = new GameRun();
        var platform = new GameCenterAchievements();
        platform.Initialize();
        bool? granted = null;
        // Granting before ConnectUser still calls the callback. Assert.False on the nullable then
        // fails if the callback never ran, since granted would stay null.
        platform.GrantAchievement(AchievementType.BackToBed, ok => granted = ok);
        Assert.False(granted);

        platform.ConnectUser();
        Assert.True(platform.IsConnected());
        platform.GrantAchievement(AchievementType.BackToBed, ok => granted = ok);
        Assert.True(granted);
        // BackToBed is reported under ACHIEVEMENT_ID_02 as fully complete.
        Assert.True(run.Logged("[LocalPlatform] ACHIEVEMENT_ID_02 at 100%"));
        platform.IncrementAchievementProgress(AchievementType.JustFiveMoreMinutes, 10);
        platform.IncrementAchievementProgress(AchievementType.JustFiveMoreMinutes, 10);
        // Increments add up. Two steps of 10 are reported as 20%.
        Assert.True(run.Logged("[LocalPlatform] ACHIEVEMENT_ID_15 at 20%"));
    }

    [Fact]
    public void GooglePlayGrantsAndCountsStepsOnItsOwnPlatform()
    {
        using var run = new GameRun();
        var platform = new GooglePlayGameServicesAchievements();
        platform.Initialize();
        platform.ConnectUser();
        Assert.True(platform.IsConnected());
        // After Initialize and ConnectUser, Social.Active is the Play Games platform, so its log
        // lines carry that platform's name.
        Assert.IsType<GooglePlayGames.PlayGamesPlatform>(Social.Active);
        platform.GrantAchievement(AchievementType.OpenSesame);
        Assert.True(run.Logged("[PlayGamesPlatform] ACHIEVEMENT_ID_03 at 100%"));
        platform.IncrementAchievementProgress(AchievementType.NoTimeToExplain, 20);
        // An increment of 20 for NoTimeToExplain is reported as 2000 steps, not as a percentage.
        Assert.True(run.Logged("[PlayGamesPlatform] ACHIEVEMENT_ID_16 at 2000 steps"));
    }
}
