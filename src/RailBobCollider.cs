using System;
using UnityEngine;

// the rails' trigger: tells the train when the sleepwalker steps onto the rails
public class RailBobCollider : Script
{
	public static event EventHandler<PlayBobAnimationEventArgs> PlayAnimation;

	public event EventHandler<RailsEnteredEventArgs> RailsEntered;

	private void OnTriggerEnter(Collider other)
	{
		if (other.transform.root.tag == "Sleepwalker" && RailsEntered != null)
			RailsEntered(this, new RailsEnteredEventArgs(other));
	}
}
