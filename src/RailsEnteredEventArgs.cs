/*
 * Event data carrying the collider that entered the rails trigger.
 */
using System;
using UnityEngine;

public class RailsEnteredEventArgs : EventArgs
{
	public RailsEnteredEventArgs(Collider collider)
	{
		Collider = collider;
	}

	public Collider Collider { get; private set; }
}
