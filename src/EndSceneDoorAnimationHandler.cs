/*
 * Plays the door's opening animation when EndSceneDoorOpener on the same object raises
 * PlayAnimation. Awake sets every animation state to a tenth of normal speed, and the open clip
 * cross-fades in over one second.
 */
using UnityEngine;

public class EndSceneDoorAnimationHandler : Script 
{
	private Animation cachedDoorAni = null;
	private float fadeLengthOpen = 1f;
	
	/// <summary>
	/// Runs before Start, so the Animation is cached before the event subscription can call the
	/// handler.
	/// </summary>
	private void Awake()
	{
		var model = Transform.FindChild("Model").FindChild("DoorModel").gameObject;
		cachedDoorAni = model.GetComponent<Animation>();
		foreach(AnimationState state in cachedDoorAni) 
		{
	    	state.speed = 0.1f;
		}
	}
	
	private void Start() 
	{
		EndSceneDoorOpener doorOpener = GameObject.GetComponent<EndSceneDoorOpener>();
		doorOpener.PlayAnimation += AnimationEventHandler;
	}
	
	private void Update () 
	{
	}
	
	private void AnimationEventHandler (object src, PlayDoorAnimationEventArgs paea)
	{

		switch(paea.AniToPlay)
		{
		case PlayDoorAnimationEventArgs.AnimationType.Open:
			cachedDoorAni.CrossFade("DoorOpen", fadeLengthOpen);

			break;
		}
	}

}
