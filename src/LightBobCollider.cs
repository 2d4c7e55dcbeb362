using System;
using UnityEngine;

// the train's front light: asks for the train's sounds
public class LightBobCollider : Script
{
	public event EventHandler<PlayTrainSoundEventArgs> TrainSoundEvent;
}
