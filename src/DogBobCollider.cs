/*
 * When a collider whose root is tagged Sleepwalker enters this trigger while the sleepwalker is
 * active, sets it Dead, updates the dog part of an achievement, raises Bob's death and the dog's
 * barking animation events, then plays a random wake-up clip.
 */
using UnityEngine;

public class DogBobCollider : Script 
{
	public AudioClip[] wakeUpBobSounds;
	
	public event System.EventHandler<PlayBobAnimationEventArgs> PlayBobAnimation;
	public event System.EventHandler<PlayDogAnimationEventArgs> PlayDogAnimation;
	
	private void OnTriggerEnter(Collider collider)
	{
		// These states return early, so contact counts only in states not listed here.
		switch(SleepwalkerState.CurrentState)
		{
		case SleepwalkerState.State.Spawning:
		case SleepwalkerState.State.Idle:
		case SleepwalkerState.State.Falling:
		case SleepwalkerState.State.FallingToDeath:
		case SleepwalkerState.State.Dead:
		case SleepwalkerState.State.WaitingForTrain:
			return;
		}
		
		if(collider.transform.root.tag == "Sleepwalker")
		{
			SleepwalkerState.SetState(SleepwalkerState.State.Dead);

			AchievementUnlocker.UpdateADogAWhaleAchievement(ADogAWhaleAchievementType.Dog);

		    // alert bob and dog
			if(PlayBobAnimation != null) {
				PlayBobAnimation(null, new PlayBobAnimationEventArgs(PlayBobAnimationEventArgs.AnimationType.DeathByDog));
			}
			if(PlayDogAnimation != null) {
				PlayDogAnimation(null, new PlayDogAnimationEventArgs(PlayDogAnimationEventArgs.AnimationType.Barking));
			}
			
			// Random.Range with ints excludes the upper bound, so every clip index is reachable.
			Audio.clip = wakeUpBobSounds[Random.Range(0,wakeUpBobSounds.Length)];
			Audio.Play();
			
		}
	}
}
