/*
 * Payload Train sends on PlayWhaleAnimation: WhaleDrive when a run starts, and WhaleIdle when it
 * stops or hits the sleepwalker.
 */
using System;

public class WhaleAnimationEventArgs : EventArgs
{
    private AnimationType aniToPlay;

    public WhaleAnimationEventArgs(AnimationType val)
    {
        AniToPlay = val;
    }

    public AnimationType AniToPlay
    {
        get { return aniToPlay; }
        private set { aniToPlay = value; }
    }

    public enum AnimationType
    {
        WhaleIdle,
        WhaleDrive
    }
}
