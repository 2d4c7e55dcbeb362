/*
 * Tests one level's play from start to finish: Bob walking to his bed and the win being saved, the
 * first level's tutorial hints, the dog moving an apple into Bob's path, Bob falling off the edge
 * and respawning, and the camera's intro, follow and zoom. WalkDogWithMouse and PutAppleInBobsPath
 * are shared by other test classes to steer the dog. Bob's path runs along z from the origin, with
 * x staying 0 unless he is turned.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelTests
{
    /// <summary>
    /// Marks W1 01 complete, then opens W1 02 (index 1).
    /// </summary>
    static GameRun StartLevel()
    {
        var run = GameRun.StartAtMenu();
        SceneManager.Instance.MarkAsComplete(0, 0);
        run.Open(0, 1);
        return run;
    }


    /// <summary>
    /// Bob is the "Sleepwalker" object and the dog is the "Player" object, found afresh on each
    /// read because levels reload.
    /// </summary>
    static Transform Bob { get { return GameObject.Find("Sleepwalker").transform; } }
    static Transform Dog { get { return GameObject.Find("Player").transform; } }

    [Fact]
    public void BobWalksStraightToTheBedAndWinsTheLevel()
    {
        using (var run = StartLevel())
        {
            run.RunUntil(() => WorldState.CurrentState == WorldState.State.Playing);
            Assert.Equal(0f, Bob.position.z, 1);
            run.RunUntil(() => WorldState.CurrentState == WorldState.State.YouWin);
            Assert.Equal(0f, Bob.position.x, 1);
            // He stops between 0.8 and 1.1 short of the bed's z.
            Assert.InRange(Bob.position.z, Scenes.BED_Z - 1.1f, Scenes.BED_Z - 0.8f);
            Assert.True(SceneManager.Instance.GetLevel(0, 1).IsComplete);
            // A win opens the next level.
            Assert.True(SceneManager.Instance.GetLevel(0, 2).IsOpen);
            run.Input("quit");

            run.Start().RunUntilScene("MainMenu");
            // After quitting and a fresh start that resets the game's statics, the completion is
            // still there.
            Assert.True(SceneManager.Instance.GetLevel(0, 1).IsComplete);
        }
    }

    [Fact]
    public void TheFirstLevelsIntroHintWaitsForAPressAndItsFastForwardHintFlashesTheButtonUntilTheFirstFastForward()
    {
        using (var run = GameRun.StartAtMenu())
        {
            run.Open(0, 0);
            run.RunUntil(() => WorldState.CurrentState == WorldState.State.EarlyTutorial, 600);
            run.Input("wait 300");
            // The intro hint does not time out: after 300 it is still shown, and only Space moves
            // the game on to PrePlay.
            Assert.Equal(WorldState.State.EarlyTutorial, WorldState.CurrentState);
            Assert.True(GameObject.Find("Tutorial_Intro").GetComponent<Renderer>().enabled);
            run.Input("key Space", "wait 1");
            Assert.Equal(WorldState.State.PrePlay, WorldState.CurrentState);
            Assert.False(GameObject.Find("Tutorial_Intro").GetComponent<Renderer>().enabled);

            var button = GameObject.Find("HUD/FastForward").GetComponent<Image>();
            var images = button.GetComponent<ImageSwapper>().images;
            run.RunUntil(() => WorldState.CurrentState == WorldState.State.Playing);
            // The fast-forward button flashes, switching to its second image and back again within
            // 70 frames each.
            run.RunUntil(() => button.sprite == images[1], 70);
            run.RunUntil(() => button.sprite == images[0], 70);
            run.Input("hold F", "wait 5", "release F");
            // After the first fast-forward it stays on its first image through 120 frames, and the
            // hint is hidden.
            for (int frame = 0; frame < 120; frame++)
            {
                run.Host.Frame();
                Assert.Equal(images[0], button.sprite);
            }
            Assert.False(GameObject.Find("Tutorial_FastForward").GetComponent<Renderer>().enabled);
        }
    }

    // Holds the mouse button down with the mouse over the floor beyond the target until the dog is there (the
    // middle of the screen, where the dog is, takes no mouse input).
    internal static void WalkDogWithMouse(GameRun run, Vector3 target)
    {
        // The predicate both steers and tests. Every frame it re-aims the mouse and holds the
        // button, stopping once the dog is within 0.1 of the target horizontally. It asserts if
        // that takes more than 300 frames.
        run.RunUntil(() =>
        {
            Vector3 towards = (target - Dog.position).ReplaceY(0f).normalized;
            // The aim point is 1.5 ahead of the dog towards the target and half a unit down, onto
            // the floor, then turned into screen coordinates. ReplaceY(0) keeps height out of both
            // the direction and the arrival check.
            Vector3 screen = Camera.main.WorldToScreenPoint(Dog.position + towards * 1.5f + Vector3.down * 0.5f);
            // Formatted invariantly, so the coordinates use a decimal point whatever the current
            // culture.
            run.Input(FormattableString.Invariant($"mouse {screen.x} {screen.y}"), "mousedown 0");
            return (Dog.position - target).ReplaceY(0f).magnitude < 0.1f;
        }, 300);
        run.Input("mouseup 0");
    }

    // The dog picks up the apple beside Bob's path and puts it down two blocks ahead of Bob.
    internal static void PutAppleInBobsPath(GameRun run)
    {
        // The dog can only act in the ShortPause. Two Space presses pick up the apple.
        run.RunUntil(() => WorldState.CurrentState == WorldState.State.ShortPause);
        run.Input("key Space", "wait 2", "key Space", "wait 2");
        Assert.Equal(PlayerState.InteractingState.PickedUpApple, PlayerState.CurrentInteractingState);
        WalkDogWithMouse(run, new Vector3(0f, 0f, 2f));
        // From (0, 0, 2) a short diagonal walk and a Space press drop the apple. The test below
        // finds it at (0, 0, 3).
        run.Input("hold UpArrow", "hold RightArrow", "wait 12", "release UpArrow", "release RightArrow", "wait 5", "key Space");
        // Back to Idle means the apple has been put down.
        run.RunUntil(() => PlayerState.CurrentInteractingState == PlayerState.InteractingState.Idle, 100);
    }

    [Fact]
    public void TheDogPutsTheAppleInBobsPathAndBobTurnsAtIt()
    {
        using (var run = StartLevel())
        {
            PutAppleInBobsPath(run);
            Assert.InRange((GameObject.Find("Apple").transform.position - new Vector3(0f, 0f, 3f)).magnitude, 0f, 0.01f);
            run.RunUntil(() => Bob.position.x > 0.5f);
            // He turns at z 2, one block before the apple at z 3, and walks on towards +x.
            Assert.Equal(2f, Bob.position.z, 1);
            Assert.True(Bob.GetComponent<EntityMovement>().MoveDirection == Vector3.right);
        }
    }

    [Fact]
    public void BobWalksOffTheEdgeFallsAndRespawnsAtHisSpawnpoint()
    {
        using (var run = StartLevel())
        {
            PutAppleInBobsPath(run);
            run.RunUntil(() => SleepwalkerState.CurrentState == SleepwalkerState.State.FallingToDeath);
            // Falling starts 0.4 to 1 beyond the floor's right edge.
            Assert.InRange(Bob.position.x, Scenes.FLOOR_MAX_X + 0.4f, Scenes.FLOOR_MAX_X + 1f);
            // the suspense stops with its stop clip, played once from his first moment of falling
            var suspense = Camera.main.GetComponent<CameraDanger>().suspenseSource;
            Assert.Equal("suspense stop", suspense.clip.name);
            // The stop clip has played 0.4 to 1 second when the fall is first seen.
            Assert.InRange(suspense.time, 0.4f, 1f);
            run.RunUntil(() => WorldState.CurrentState == WorldState.State.ShortPause);
            run.RunUntil(() => WorldState.CurrentState == WorldState.State.Playing);
            // He respawns within 0.1 of the origin and is walking again, at z 0.5 to 1.5, after
            // 60.
            Assert.InRange(Bob.position.magnitude, 0f, 0.1f);
            run.Input("wait 60");
            Assert.Equal(SleepwalkerState.State.Walking, SleepwalkerState.CurrentState);
            Assert.InRange(Bob.position.z, 0.5f, 1.5f);
        }
    }

    [Fact]
    public void TheCameraFliesItsIntroPathThenFollowsTheDogAndTheWheelZoomsIt()
    {
        using (var run = StartLevel())
        {
            var camera = Camera.main;
            Vector3 offset = camera.GetComponent<CameraScript>().positionOffset;
            run.RunUntil(() => WorldState.CurrentState == WorldState.State.Intro);
            // The intro starts with the camera over the bed at the follow offset. After 60 it is
            // between the bed and Bob, and by PrePlay it sits over Bob.
            Assert.InRange((camera.transform.position - (new Vector3(0f, 0f, Scenes.BED_Z) + offset)).magnitude, 0f, 0.01f);
            run.Input("wait 60");
            Assert.InRange(camera.transform.position.z, offset.z + 0.5f, offset.z + Scenes.BED_Z - 0.5f);
            run.RunUntil(() => WorldState.CurrentState == WorldState.State.PrePlay);
            Assert.InRange((camera.transform.position - (Bob.position + offset)).magnitude, 0f, 0.1f);

            run.RunUntil(() => WorldState.CurrentState == WorldState.State.ShortPause);
            run.Input("hold UpArrow", "wait 20", "release UpArrow", "wait 10");
            // Once the dog moves 0.5 to 2 from its spawn, the camera keeps within 0.05 of it.
            Assert.InRange((Dog.position - Scenes.PlayerSpawn).magnitude, 0.5f, 2f);
            Assert.InRange((camera.transform.position - (Dog.position + offset)).magnitude, 0f, 0.05f);

            float size = camera.orthographicSize;
            run.Input("scroll -1");
            // Zoom changes by twice the scroll, negated. Scrolling -1 adds 2 to orthographicSize
            // and scrolling 0.5 takes 1 off again.
            Assert.Equal(size + 2f, camera.orthographicSize, 3);
            run.Input("scroll 0.5");
            Assert.Equal(size + 1f, camera.orthographicSize, 3);
        }
    }
}
