using System;
using UnityEngine;
using Xunit;

public class LevelTests
{
    const string LEVEL = "W1 02 - filler";

    static GameRun StartLevel()
    {
        var run = new GameRun().Start();
        run.RunUntilScene("MainMenu");
        SceneManager.Instance.MarkAsComplete(0, 0);
        run.Input("level 0 1");
        run.RunUntilScene(LEVEL);
        return run;
    }

    static void RunUntil(GameRun run, Func<bool> done, int maxFrames = 1500)
    {
        for (int i = 0; i < maxFrames && !done(); i++) run.Host.Frame();
        Assert.True(done());
    }

    static Transform Bob { get { return GameObject.Find("Sleepwalker").transform; } }
    static Transform Dog { get { return GameObject.Find("Player").transform; } }

    [Fact]
    public void BobWalksStraightToTheBedAndWinsTheLevel()
    {
        using (var run = StartLevel())
        {
            RunUntil(run, () => WorldState.CurrentState == WorldState.State.Playing);
            Assert.Equal(0f, Bob.position.z, 1);
            RunUntil(run, () => WorldState.CurrentState == WorldState.State.YouWin);
            Assert.Equal(0f, Bob.position.x, 1);
            Assert.InRange(Bob.position.z, Scenes.BED_Z - 1.1f, Scenes.BED_Z - 0.8f);
            Assert.True(SceneManager.Instance.GetLevel(0, 1).IsComplete);
            Assert.True(SceneManager.Instance.GetLevel(0, 2).IsOpen);
            run.Input("quit");

            run.Start().RunUntilScene("MainMenu");
            Assert.True(SceneManager.Instance.GetLevel(0, 1).IsComplete);
        }
    }
}
