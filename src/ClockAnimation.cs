/*
 * Cross-fades the clock's child Animation between named clips whenever a PlayClockAnimation event
 * arrives, either from the child ClockBobCollider or from the static WorldState. Start caches the
 * Run and AlarmLoop states for later timing. OnDestroy removes the handler only from the static
 * WorldState event.
 */
using UnityEngine;

public class ClockAnimation : Script
{
    private Animation clockAnimation;
    private AnimationState runState;
    private AnimationState alarmState;

    private float fadeLengthIdle = 0.5f;
    private float fadeLengthAlarm = 0.1f;
    private float fadeLengthRunning = 1.0f;

    private void Start()
    {
        clockAnimation = GetComponentInChildren<Animation>();
        runState = clockAnimation["Run"];
        alarmState = clockAnimation["AlarmLoop"];
        ClockBobCollider cbc = GetComponentInChildren<ClockBobCollider>();
        cbc.PlayClockAnimation += AnimationEventHandler;
        WorldState.PlayClockAnimation += AnimationEventHandler;
    }

    private void OnDestroy()
    {
        WorldState.PlayClockAnimation -= AnimationEventHandler;
    }



    private void AnimationEventHandler(object src, PlayClockAnimationEventArgs eventArgs)
    {
        switch (eventArgs.AnimationType)
        {
            case PlayClockAnimationEventArgs.ClockAnimation.Idle:
                clockAnimation.CrossFade("Start", fadeLengthIdle);
                break;
            case PlayClockAnimationEventArgs.ClockAnimation.Alarm:
                // The alarm starts at a point that mirrors how far Run has played. For example,
                // Run at a quarter of its length gives (1 - 0.25) * 0.5 = 0.375 of the AlarmLoop
                // length.
                alarmState.time = (1.0f - runState.time / runState.length) * 0.5f * alarmState.length;
                clockAnimation.CrossFade("AlarmLoop", fadeLengthAlarm);
                break;
            case PlayClockAnimationEventArgs.ClockAnimation.Running:
                clockAnimation.CrossFade("Run", fadeLengthRunning);
                break;
            case PlayClockAnimationEventArgs.ClockAnimation.Falling:
                clockAnimation.CrossFade("Fall", fadeLengthRunning);
                break;
        }
    }
}
