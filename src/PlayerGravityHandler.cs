/*
 * Holds a gravity direction and read-only slope and gravity-changer flags.
 */
using UnityEngine;

public class PlayerGravityHandler : Script
{
	public Vector3 gravityDirection = Vector3.down;

	public bool OnSlope { get; private set; }
	public bool InGravityChanger { get; private set; }
}
