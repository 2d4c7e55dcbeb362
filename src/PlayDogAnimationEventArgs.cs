/*
 * Event data naming which dog animation to play; the value is fixed by the constructor because the
 * setter is private.
 */
using UnityEngine;

public class PlayDogAnimationEventArgs : System.EventArgs 
{
	public enum AnimationType : int
	{
		Idle = 0,
		Running = 1,
		Barking = 2,
	}
	
	private AnimationType aniToPlay;
	public AnimationType AniToPlay
	{
		get
		{
			return aniToPlay;
		}
		private set
		{
			aniToPlay = value;
		}
	}
	
	public PlayDogAnimationEventArgs(AnimationType val)
	{
		aniToPlay = val;
	}
}
