/*
 * Immutable payload naming a train sound. Train's handler acts only on Breaking and Whistling, so
 * StartMoving and StopMoving produce nothing there.
 */
using System;

public class PlayTrainSoundEventArgs : EventArgs
{
    private SoundType soundToPlay;

    public PlayTrainSoundEventArgs(SoundType val)
    {
        SoundToPlay = val;
    }

    public SoundType SoundToPlay
    {
        get { return soundToPlay; }
        private set { soundToPlay = value; }
    }

    public enum SoundType
    {
        Breaking,
        StartMoving,
        StopMoving,
        Whistling
    }
}
