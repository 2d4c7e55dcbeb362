/*
 * Each test starts the game at the main menu and opens levels by zero-based world and level index,
 * so Open(0, 7) is W1 08. It plays through keyboard and mouse input commands, then checks whether,
 * or how many times, a grant or progress line was logged. Counting matters where a second play
 * must not grant again.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

// AchievementUnlocker's rules, each granting its achievement through AchievementManager (logged by LogAchievements)
// when its condition is met in play, and not otherwise.
public class AchievementRuleTests
{
    /// <summary>
    /// Counts every log line containing the text. Logged only tells whether there is at least one,
    /// so Count is what shows a duplicate grant or report.
    /// </summary>
    static int Count(GameRun run, string text) { return run.Log.Count(l => l.Contains(text)); }

    /// <summary>
    /// RunUntil asserts if YouWin is not reached within 2000 frames.
    /// </summary>
    static void Win(GameRun run) { run.RunUntil(() => WorldState.CurrentState == WorldState.State.YouWin, 2000); }

    [Fact]
    public void GroundhogNightIsTheTenthFallToDeathInALevel()
    {
        using var run = GameRun.StartAtMenu();
        run.Open(0, 1);
        LevelTests.PutAppleInBobsPath(run);
        for (int fall = 1; fall <= 10; fall++)
        {
            run.RunUntil(() => SleepwalkerState.CurrentState == SleepwalkerState.State.FallingToDeath, 1000);
            // The grant is absent for falls 1 to 9 and present once the tenth fall starts.
            Assert.Equal(fall == 10, run.Logged("Grant achievement: GroundhogNight"));
            // Waits for the fall to end, so the next iteration's RunUntil cannot match the same
            // fall again.
            run.RunUntil(() => SleepwalkerState.CurrentState != SleepwalkerState.State.FallingToDeath);
        }
    }

    [Fact]
    public void IfAtFirstYouDontSucceedIsTheFifthRetryFromTheInGameMenu()
    {
        using var run = GameRun.StartAtMenu();
        run.Open(0, 1);
        for (int retry = 1; retry <= 5; retry++)
        {
            // Each retry reloads the level through the Load scene, so every round waits for
            // Playing before pressing Escape.
            run.RunUntil(() => WorldState.CurrentState == WorldState.State.Playing);
            // Checked before each retry, so the grant cannot come from any of the first four
            // retries. Only the check after the fifth, below the loop, expects it.
            Assert.False(run.Logged("Grant achievement: IfAtFirstYouDontSucceed"));
            run.Input("key Escape", "click Retry");
            run.RunUntilScene("Load");
        }
        Assert.True(run.Logged("Grant achievement: IfAtFirstYouDontSucceed"));
    }

    [Fact]
    public void GrownAttachedIsTenMinutesInALevel()
    {
        using var run = GameRun.StartAtMenu();
        run.Open(0, 1);
        // Runs to just under 600 seconds since the level loaded, allowing up to 40000 frames, and
        // expects no grant yet. After the further wait it must be logged.
        run.RunUntil(() => Time.timeSinceLevelLoad > 599f, 40000);
        Assert.False(run.Logged("Grant achievement: GrownAttached"));
        run.Input("wait 60");
        Assert.True(run.Logged("Grant achievement: GrownAttached"));
    }

    // Progress is reported when a fast-forward ends, more than 5 seconds after the last report; a shorter gap is kept
    // for the next report.
    [Fact]
    public void TheButtonIsStuckGainsProgressByFastForwardTime()
    {
        const string PROGRESS = "Increase Achievement Progress for TheButtonIsStuck";
        using var run = GameRun.StartAtMenu();
        run.Open(0, 1);
        run.RunUntil(() => WorldState.CurrentState == WorldState.State.Playing);
        Assert.False(run.Logged(PROGRESS));
        // One fast-forward of 30 followed by a wait gives the first report.
        run.Input("hold F", "wait 30", "release F", "wait 1");
        Assert.Equal(1, Count(run, PROGRESS));
        // This fast-forward is followed by a pause before the wait. The count stays at 1, so this
        // stretch is not reported yet.
        run.Input("hold F", "wait 30", "release F", "key Escape", "wait 300", "key Escape");
        Assert.Equal(1, Count(run, PROGRESS));
        run.Input("hold F", "wait 30", "release F", "wait 1");
        Assert.Equal(2, Count(run, PROGRESS));
        // The amount is the last space-separated word of the latest progress line, parsed with the
        // invariant culture.
        float amount = float.Parse(run.Log.Last(l => l.Contains(PROGRESS)).Split(' ').Last(), CultureInfo.InvariantCulture);
        // The second report's amount lies between 0.33 and 0.34.
        Assert.InRange(amount, 0.33f, 0.34f);
    }

    // W1 12's wheel clock rolls off the floor's right edge: it sounds its walk while it rolls, then falls once.
    [Fact]
    public void JustFiveMoreMinutesIsAWheelClockFallingOffTheFloor()
    {
        const string PROGRESS = "Increase Achievement Progress for JustFiveMoreMinutes";
        using var run = GameRun.StartAtMenu();
        // Index 11 of world 0 is the W1 12 named in the comment above.
        run.Open(0, 11);
        var clock = GameObject.Find("WheelClock");
        run.RunUntil(() => clock.transform.position.x > Scenes.FLOOR_MAX_X);
        Assert.True(clock.transform.Find("Walking1").GetComponent<AudioSource>().isPlaying);
        Assert.True(clock.transform.Find("Walking2").GetComponent<AudioSource>().isPlaying);
        // No progress while the clock is still rolling past the edge.
        Assert.False(run.Logged(PROGRESS));
        run.RunUntil(() => run.Logged(PROGRESS));
        // Progress is logged once the clock is 0.5 to 1.5 past the floor's edge, with its Fall
        // animation and fall sound under way.
        Assert.InRange(clock.transform.position.x, Scenes.FLOOR_MAX_X + 0.5f, Scenes.FLOOR_MAX_X + 1.5f);
        Assert.True(clock.GetComponentInChildren<Animation>().IsPlaying("Fall"));
        Assert.Equal("clock fall", clock.GetComponent<AudioSource>().clip.name);
        // A destroyed Unity object compares equal to null, so this waits until the clock is
        // removed. The count of 1 then shows the fall was reported only once.
        run.RunUntil(() => clock == null);
        Assert.Equal(1, Count(run, PROGRESS));
    }

    // W1 08 holds two apples.
    [Fact]
    public void ConservingYourResourcesIsW1_08WonUsingASingleApple()
    {
        const string GRANT = "Grant achievement: ConservingYourResources";
        using var run = GameRun.StartAtMenu();
        run.Open(0, 7);
        run.RunUntil(() => WorldState.CurrentState == WorldState.State.ShortPause);
        // Space presses make the dog act during the ShortPause. The first play is then won and
        // granted.
        run.Input("key Space", "wait 2", "key Space", "wait 2", "key Space", "wait 10");
        Win(run);
        Assert.Equal(1, Count(run, GRANT));

        run.Open(0, 7);
        run.RunUntil(() => WorldState.CurrentState == WorldState.State.ShortPause);
        run.Input("key Space", "wait 2", "key Space", "wait 2", "key Space", "wait 10");
        run.Input("hold RightArrow", "wait 5", "release RightArrow", "wait 5", "key Space", "wait 2", "key Space", "wait 2");
        // The second play ends with the dog holding an apple after the arrow walk and Space
        // presses. The grant count must stay at 1.
        Assert.Equal(PlayerState.InteractingState.PickedUpApple, PlayerState.CurrentInteractingState);
        Win(run);
        Assert.Equal(1, Count(run, GRANT));
    }

    // The Smart Guy zone lies right of Bob's straight way; the apple put in his path turns him into it.
    [Fact]
    public void SmartGuyHuhIsW2_08WonWithoutBobEnteringTheSmartGuyZone()
    {
        const string GRANT = "Grant achievement: SmartGuyHuh";
        using var run = GameRun.StartAtMenu();
        run.Open(1, 7);
        Win(run);
        Assert.Equal(1, Count(run, GRANT));

        run.Open(1, 7);
        // The second play puts the apple in Bob's path and makes him fall. Winning after that
        // leaves the count at 1.
        LevelTests.PutAppleInBobsPath(run);
        run.RunUntil(() => SleepwalkerState.CurrentState == SleepwalkerState.State.FallingToDeath);
        // the dog takes the apple away and steps off his way, and he walks straight to his bed after his respawn
        run.Input("key Space", "wait 2", "hold LeftArrow", "wait 30", "release LeftArrow");
        Win(run);
        Assert.Equal(1, Count(run, GRANT));
    }

    // Speedrunner: from W1 01 through every level in order to W2 15 won, within 45 minutes; NoTimeToExplain: the
    // ending's movie skipped.
    [Fact]
    public void SpeedrunnerIsW1_01ToW2_15InOrderAndNoTimeToExplainIsTheEndingSkipped()
    {
        using var run = GameRun.StartAtMenu();
        // Opening W1 01 and then jumping to W2 15 finishes the game out of order. BackToBed is
        // granted, but not Speedrunner.
        run.Open(0, 0);
        run.Open(1, 14);
        Win(run);
        run.Input("wait 30", "click NextLevel");
        run.RunUntilScene("End Scene");
        Assert.True(run.Logged("Grant achievement: BackToBed"));
        // Neither name appears yet, because the End Scene was reached without the ending's movie
        // being skipped.
        Assert.False(run.Logged("Speedrunner"));
        Assert.False(run.Logged("NoTimeToExplain"));

        // Index 0 to 29 maps to world index / 15 and level index % 15, so 17 opens (1, 2). This
        // visits every level in order.
        for (int level = 0; level < 30; level++) run.Open(level / 15, level % 15);
        Win(run);
        Assert.True(run.Logged("Grant achievement: Speedrunner"));
        run.Input("wait 30", "click NextLevel");
        run.RunUntilScene("CutScene05");
        // Escape during CutScene05 skips the movie and logs a NoTimeToExplain increment of 20.
        run.Input("wait 30", "key Escape");
        Assert.True(run.Logged("Increase Achievement Progress for NoTimeToExplain (ACHIEVEMENT_ID_16) by 20"));
    }
}
