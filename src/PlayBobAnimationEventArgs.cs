/*
 * Event data naming one animation to play. The value is fixed when the object is built because the
 * setter is private, so handlers can only read AniToPlay.
 */
using System;
using UnityEngine;

public class PlayBobAnimationEventArgs : EventArgs
{
	public PlayBobAnimationEventArgs(AnimationType val)
	{ aniToPlay = val; }

	private AnimationType aniToPlay;
    
	public PlayBobAnimationEventArgs.AnimationType AniToPlay
	{
        get { return aniToPlay;}
        private set {aniToPlay = value;}
	}

	public enum AnimationType {
        Idle,
        Walking,
        Colliding,
        FallingToDeath,
        DeathByDog,
        FallOnBed,
        JumpedToDeath,
        TrainStopLeft,
        TrainHitLeft,
        TrainStopRight,
        TrainHitRight,
        DeathByManHole,
        RespawnLanding,
        Landing
    } 
}
