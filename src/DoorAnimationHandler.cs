/*
 * Plays the door-opening animation when the DoorOpener on the same object raises PlayAnimation
 * with the Open type. Awake caches the Animation on the Model/DoorModel child and slows every
 * state to a tenth of normal speed. Start then subscribes to the event, so the cache is ready
 * before any event can arrive.
 */
using UnityEngine;

public class DoorAnimationHandler : Script 
{
	Animation cachedDoorAni;

	float fadeLengthOpen = 1.0F;

	void Awake()
	{
		GameObject doorAnimation = Transform.FindChild("Model").FindChild("DoorModel").gameObject;
		cachedDoorAni = doorAnimation.GetComponent<Animation>();
		
		foreach(AnimationState state in cachedDoorAni)
		{
			state.speed = 0.1f;
		}
	}
	
	void Start () 
	{
		DoorOpener doorOpenerScript = GameObject.GetComponent<DoorOpener>();
		
		doorOpenerScript.PlayAnimation +=  AnimationEventHandler;
	}
	
	void Update () 
	{
		
	}
	
	void AnimationEventHandler (object src, PlayDoorAnimationEventArgs paea) 
	{
		PlayDoorAnimationEventArgs.AnimationType ani = paea.AniToPlay;
		
		switch(ani)
		{
		case PlayDoorAnimationEventArgs.AnimationType.Open:
			// Crossfades over one second from whatever clip is currently playing.
			cachedDoorAni.CrossFade("DoorOpen", fadeLengthOpen);
			break;
		default:
			break;
		}
	}
	
}
public class PlayDoorAnimationEventArgs : System.EventArgs 
{
	public  enum AnimationType{Open};
	
	private AnimationType aniToPlay;
	
	public PlayDoorAnimationEventArgs(AnimationType val)
	{
		aniToPlay = val;
	}	
	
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
	
}
