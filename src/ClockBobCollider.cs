/*
 * Trigger that kills the sleepwalker when its root, tagged "Sleepwalker", enters while the world
 * is Playing and the sleepwalker is in none of the listed inactive states. It then turns the
 * sleepwalker toward the collider, raises bob and clock animation events and plays two sounds. It
 * also offers a helper that finds the shorter signed turn between two 2D directions.
 */
using System;
using UnityEngine;

public class ClockBobCollider : Script
{
    public event EventHandler<PlayBobAnimationEventArgs> PlayBobAnimation;
    public event EventHandler<PlayClockAnimationEventArgs> PlayClockAnimation;
    public AudioSource bellAudioSource;
    public AudioSource wakeupAudioSource;

    private void OnTriggerEnter(Collider collider)
    {
        // The states listed below end the check at once. Every other state goes on to the tag and
        // world-state test.
        switch (SleepwalkerState.CurrentState)
        {
            case SleepwalkerState.State.Spawning:
            case SleepwalkerState.State.Idle:
            case SleepwalkerState.State.Falling:
            case SleepwalkerState.State.FallingToDeath:
            case SleepwalkerState.State.Dead:
            case SleepwalkerState.State.WaitingForTrain:
                return;
            default:
                if (collider.transform.root.tag == "Sleepwalker" && WorldState.CurrentState == WorldState.State.Playing)
                {
                    Transform unit = collider.transform.root;

                    SleepwalkerState.SetState(SleepwalkerState.State.Dead);

                    AchievementUnlocker.UpdateADogAWhaleAchievement(ADogAWhaleAchievementType.Clock);

                    // The new move direction points from the sleepwalker toward this collider and
                    // is flattened with XZFlatten.
                    collider.transform.root.GetComponent<EntityMovement>().MoveDirection = (Transform.position - unit.position).XZFlatten();

                    // Both events are raised with a null sender. Each is raised only when it has
                    // subscribers.
                    if (PlayBobAnimation != null)
                        PlayBobAnimation(null, new PlayBobAnimationEventArgs(PlayBobAnimationEventArgs.AnimationType.DeathByDog));
                    if (PlayClockAnimation != null)
                        PlayClockAnimation(null, new PlayClockAnimationEventArgs(PlayClockAnimationEventArgs.ClockAnimation.Alarm));

                    bellAudioSource.Play();
                    wakeupAudioSource.Play();
                }
                break;
        }
    }

    /// <summary>
    /// C# % keeps the sign of the dividend, so result1 lies in (-360, 0] and result2 is that value
    /// plus 360. The result is the one with the smaller magnitude, negated. For example, current
    /// 10° and target 350° give result1 -20 and result2 340, so the method returns 20.
    /// </summary>
    public float MinimumRotation(Vector2 currentDirection, Vector2 targetDirection)
    {
        float current = Mathf.Atan2(currentDirection.y, currentDirection.x)*Mathf.Rad2Deg;
        float target = Mathf.Atan2(targetDirection.y, targetDirection.x)*Mathf.Rad2Deg;

        float result1 = (target - current - 360)%360;
        float result2 = 360 + result1;

        return -(Mathf.Abs(result1) < Mathf.Abs(result2) ? result1 : result2);
    }
}
