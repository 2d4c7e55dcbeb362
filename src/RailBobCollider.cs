/*
 * Raises RailsEntered with the entering collider when an object whose root is tagged Sleepwalker
 * enters the trigger.
 */
using System;
using UnityEngine;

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
