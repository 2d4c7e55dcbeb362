/*
 * Raises TrainSoundEvent with the whistling sound when a collider whose root object is tagged
 * Sleepwalker enters the trigger; testing the root lets child colliders count.
 */
using System;
using UnityEngine;

public class LightBobCollider : Script
{
	public event EventHandler<PlayTrainSoundEventArgs> TrainSoundEvent;

	private void OnTriggerEnter(Collider other)
	{
		if (other.transform.root.tag == "Sleepwalker" && TrainSoundEvent != null)
			TrainSoundEvent(this, new PlayTrainSoundEventArgs(PlayTrainSoundEventArgs.SoundType.Whistling));
	}
}
