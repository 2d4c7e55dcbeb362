using System;
using UnityEngine;
using Xunit;

public class GadgetTests
{
    /// <summary>
    /// Looked up on each use, since every level load makes a new Sleepwalker.
    /// </summary>
    static Transform Bob { get { return GameObject.Find("Sleepwalker").transform; } }
    static bool Playing { get { return WorldState.CurrentState == WorldState.State.Playing; } }

    [Fact]
    public void EachGadgetChangesBobsWalk()
    {
        // One run goes through every gadget level. Each Open loads the next level from wherever
        // the one before left off.
        using (var run = GameRun.StartAtMenu())
        {
            // the fan blows him from the middle of the floor to its right edge, then he walks on
            run.Open(1, 1);
            run.RunUntil(() => SleepwalkerState.CurrentState == SleepwalkerState.State.BeingBlown);
            Assert.Equal(3f, Bob.position.z, 1);
            run.RunUntil(() => SleepwalkerState.CurrentState == SleepwalkerState.State.Walking);
            Assert.Equal(Scenes.FLOOR_MAX_X, Bob.position.x, 1);

            // the trampoline jumps him two blocks ahead through the air, and the landing with no pillow is his death
            run.Open(1, 2);
            run.RunUntil(() => Bob.position.y > 1f);
            Assert.Equal(SleepwalkerState.State.Jumping, SleepwalkerState.CurrentState);
            run.RunUntil(() => SleepwalkerState.CurrentState == SleepwalkerState.State.Dead);
            Assert.Equal(3f, Bob.position.z, 1);
            Assert.Equal(WorldState.State.Losing, WorldState.CurrentState);
            run.RunUntil(() => WorldState.CurrentState == WorldState.State.GameOver);

            // he walks into the portal before him and comes out in front of the linked one, walking on
            run.Open(0, 6);
            run.RunUntil(() => Playing && Bob.position.x > 1f, 600);
            // Coming out in front of the linked portal puts him between z 1 and 1.2, facing
            // forward.
            Assert.InRange(Bob.position.z, 1f, 1.2f);
            Assert.True(Bob.GetComponent<EntityMovement>().MoveDirection == Vector3.forward);

            // the slope carries him up half a block, and he reaches his bed beyond it
            run.Open(1, 4);
            run.RunUntil(() => Bob.position.y > 0.4f);
            Assert.InRange(Bob.position.z, 2f, 3.5f);
            run.RunUntil(() => WorldState.CurrentState == WorldState.State.YouWin);

            // the glove turns him to the right
            run.Open(1, 5);
            run.RunUntil(() => Playing && Bob.position.x > 0.5f, 600);
            Assert.Equal(3f, Bob.position.z, 1);

            // the plank carries him over the gap to his bed
            run.Open(1, 3);
            run.RunUntil(() => Playing && Bob.position.z > 3f, 600);
            // While on the plank he stays within 0.01 of y -0.05.
            Assert.Equal(-0.05f, Bob.position.y, 0.01f);
            run.RunUntil(() => WorldState.CurrentState == WorldState.State.YouWin);
        }
    }

    [Fact]
    public void TheDogTheWheelClockTheManholeAndTheWhaleTrainEndTheDreamAndCountForADogAWhale()
    {
        using (var run = GameRun.StartAtMenu())
        {
            // Progress starts from zero, so only the deaths below count. The grant comes on the
            // fourth, in level 10 of world 0, and each of the three before checks that it has not
            // come yet.
            UnityEngine.Object.FindObjectOfType<AchievementUnlocker>().ResetAchievementProgress();
            foreach (var level in new[] { 9, 8, 10 })
            {
                run.Open(1, level);
                // Bob in the whale train's front light: its whistle
                if (level == 8) run.RunUntil(() => Array.Exists(GameObject.Find("WhaleContainer").GetComponents<AudioSource>(), a => a.clip.name == "whalewhistle" && a.isPlaying));
                run.RunUntil(() => SleepwalkerState.CurrentState == SleepwalkerState.State.Dead);
                // After the death, the game-over state comes within 300 frames.
                run.RunUntil(() => WorldState.CurrentState == WorldState.State.GameOver, 300);
                Assert.False(run.Logged("Grant achievement: ADogAWhale"));
            }
            run.Open(0, 10);
            run.RunUntil(() => WorldState.CurrentState == WorldState.State.GameOver);
            Assert.Equal(SleepwalkerState.State.Dead, SleepwalkerState.CurrentState);
            Assert.True(run.Logged("Grant achievement: ADogAWhale"));
        }
    }

    [Fact]
    public void InAHardLevelKeysFallInBobTakesThemAndTheDoorOpensToHisBed()
    {
        using (var run = GameRun.StartAtMenu())
        {
            // a normal world's level holds them too: the game takes the keys away and shows the door open
            run.Open(0, 2);
            // Two frames are enough for the game to remove the keys and hide the closed door
            // model.
            run.Input("wait 2");
            Assert.Null(GameObject.Find("Key"));
            Assert.False(GameObject.Find("Door").transform.Find("Model-closed").GetComponent<Renderer>().enabled);

            run.Open(2, 1);
            var door = GameObject.Find("Door").transform;
            // This hard level starts with two keys to collect.
            Assert.Equal(2, Key.KeysLeft);
            // The keys fall from above, so the first is seen higher than y 5.
            run.RunUntil(() => GameObject.Find("Key").transform.position.y > 5f);
            // HUD icons with texCoords y 0.5 stand for keys still to take. There are two here, and
            // after the first key is taken the count drops to one a few frames later.
            Assert.Equal(2, GUI.Shown.FindAll(item => item.texCoords.y == 0.5f).Count);
            Assert.True(door.Find("Model-closed").GetComponent<Renderer>().enabled);

            run.RunUntil(() => Key.KeysLeft == 1);
            // A taken key has its renderer off, so the one still shown is the key left, resting on
            // the floor at y 0.
            var left = Array.Find(UnityEngine.Object.FindObjectsOfType<Key>(), key => key.GetComponentInChildren<Renderer>().enabled);
            Assert.Equal(0f, left.transform.position.y, 2);
            run.RunUntil(() => GUI.Shown.FindAll(item => item.texCoords.y == 0.5f).Count == 1);
            // The door's solid part blocks Bob until every key is taken.
            Assert.True(door.Find("Solid").gameObject.activeSelf);
            run.RunUntil(() => Key.HasAllKeys);
            Assert.False(door.Find("Solid").gameObject.activeSelf);
            Assert.False(door.Find("Model-closed").GetComponent<Renderer>().enabled);
            run.RunUntil(() => WorldState.CurrentState == WorldState.State.YouWin);
            // Bob reaches his bed straight on, at x 0.
            Assert.Equal(0f, Bob.position.x, 1);
        }
    }

    [Fact]
    public void TheFootprintsPredictBobsPathAndTheLightTurnsToDangerWhileItLeadsToHisDeath()
    {
        using (var run = GameRun.StartAtMenu())
        {
            run.Open(1, 5);
            var light = UnityEngine.Object.FindObjectOfType<GlobalLight>();
            // The eye's alpha rises above 0 while the danger lasts.
            var eye = Camera.main.transform.Find("Background/bg_eye_open/Cube").GetComponent<Renderer>().material;
            run.RunUntil(() => Playing && Bob.position.z > 1f, 600);
            Assert.Equal(GlobalLight.LightState.Normal, light.State);
            Assert.Equal(WorldState.SubState.None, WorldState.CurrentSubState);

            // past the glove his way leads off the right edge
            run.RunUntil(() => light.State == GlobalLight.LightState.Danger, 300);
            Assert.Equal(WorldState.SubState.OnTheWayToDestruction, WorldState.CurrentSubState);
            Assert.Contains(GameObject.Find("WorldMusic").GetComponents<AudioSource>(), a => a.clip.name == "danger" && a.isPlaying);
            var prints = GameObject.Find("Footprints").transform;
            // A shown footprint beyond x 1.5 on the line z 3 marks the path he will take off the
            // right edge.
            Assert.Contains(prints.GetComponentsInChildren<FootprintHandling>(), print =>
                print.GetComponentInChildren<Renderer>().enabled && print.transform.position.x > 1.5f && Mathf.Abs(print.transform.position.z - 3f) < 0.1f);
            run.Input("wait 30");
            Assert.True(eye.color.a > 0f);

            run.RunUntil(() => WorldState.CurrentState == WorldState.State.ShortPause);
            // His fall ends the danger, so in the pause after it the light and the substate are
            // back to normal.
            Assert.Equal(GlobalLight.LightState.Normal, light.State);
            Assert.Equal(WorldState.SubState.None, WorldState.CurrentSubState);

            // the dog takes back the apple that turned him to the edge: the danger ends and every light goes all the way back
            run.Open(0, 1);
            // The new scene has its own light, so it is looked up again.
            light = UnityEngine.Object.FindObjectOfType<GlobalLight>();
            LevelTests.PutAppleInBobsPath(run);
            run.RunUntil(() => WorldState.CurrentSubState == WorldState.SubState.OnTheWayToDestruction);
            // Space, two frames, then Space again picks the apple back up out of his path.
            run.Input("key Space", "wait 2", "key Space");
            run.RunUntil(() => light.State == GlobalLight.LightState.Normal);
            // The light state turns normal at once, but the danger light fades. Only 180 frames
            // later is its intensity zero.
            run.Input("wait 180");
            Assert.Equal(0f, light.transform.Find("Danger Light").GetComponent<Light>().intensity);
        }
    }
}
