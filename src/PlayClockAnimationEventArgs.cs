/*
 * Immutable event payload naming which clip ClockAnimation cross-fades to. Idle plays "Start" and
 * Falling plays "Fall".
 */
using System;

public class PlayClockAnimationEventArgs : EventArgs
{
    public PlayClockAnimationEventArgs(ClockAnimation animationType)
    {
        AnimationType = animationType;
    }

    public ClockAnimation AnimationType { get; private set; }

    public enum ClockAnimation
    {
        Idle,
        Running,
        Alarm,
        Falling
    }
}
