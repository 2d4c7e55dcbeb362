/*
 * Drives the dog model's Animation from PlayDogAnimationEventArgs events raised by the child
 * DogBobCollider and by WorldState, cross-fading to DogIdle, DogBark or DogWalk over 0.1 s each.
 * Start caches the Animation and sets the walk clip's speed; only the WorldState subscription is
 * removed in OnDestroy.
 */
using UnityEngine;

public class DogAnimation : Script 
{
	public float runSpeedFactor;
	private float fadeLengthIdle = 0.1f;
	private float fadeLengthBarking = 0.1f;
	private float fadeLengthRunning = 0.1f;
	
	
	private Animation cachedDogAni = null;
	
	private void Start() 
	{
		cachedDogAni = Transform.Find ("Model/Controller/Dog-animated").GetComponent<Animation>();
		// Speed scales playback, so a runSpeedFactor of 2 plays DogWalk twice as fast.
		cachedDogAni["DogWalk"].speed = runSpeedFactor;
		
		var bob = GetComponentInChildren<DogBobCollider>();
		bob.PlayDogAnimation += AnimationEventHandler;

		WorldState.PlayDogAnimation += AnimationEventHandler;
	}
	
	private void OnDestroy()
	{
		WorldState.PlayDogAnimation -= AnimationEventHandler;
	}
	
	private void AnimationEventHandler (object src, PlayDogAnimationEventArgs paea)
	{
		switch(paea.AniToPlay)
		{
		case PlayDogAnimationEventArgs.AnimationType.Idle:
			// When the cache is still null, each case looks the Animation up again before
			// cross-fading.
			if(cachedDogAni == null)
			{
				cachedDogAni = Transform.Find("Model").Find ("Dog-animated").GetComponent<Animation>();
			}
			cachedDogAni.CrossFade("DogIdle", fadeLengthIdle);
			break;
		case PlayDogAnimationEventArgs.AnimationType.Barking:
			if(cachedDogAni == null)
			{
				cachedDogAni = Transform.Find("Model").Find ("Dog-animated").GetComponent<Animation>();
			}
			cachedDogAni.CrossFade("DogBark", fadeLengthBarking);
			break;
		case PlayDogAnimationEventArgs.AnimationType.Running:
			if(cachedDogAni == null)
			{
				cachedDogAni = Transform.Find("Model").Find ("Dog-animated").GetComponent<Animation>();
			}
			cachedDogAni.CrossFade("DogWalk", fadeLengthRunning);
			break;
		}
	}
}
